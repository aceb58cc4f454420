/*
 * Holds one encyclopedia entry id, as an Obscured int and as a plain-int twin.
 */
using UnityEngine;

public class EncyclopediaData
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id;
}

public class EncyclopediaData_Copy
{
	public int id;
}
