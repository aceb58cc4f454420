/*
 * Holds a card's id with a current and an original power value.
 */
using UnityEngine;

public class card {

	public int power;
	public int origpower;
	public int id;
}
