/*
 * Plain data holder for an index, timing values, length and RowCard.
 */
using UnityEngine;

public class TrData {
    public int index;
    public float deltatime;
    public int limittime;
    public float value;
    public float len;
    public RowCard rc;
}
