/*
 * Component whose Start and Update are empty, so it has no behaviour.
 */
using UnityEngine;

public class TrainingPage : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
