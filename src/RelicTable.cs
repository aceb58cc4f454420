/*
 * Defines the relic row record twice. RowRelic holds each column in CodeStage AntiCheat Obscured
 * types, and RowRelic_Copy repeats the same field names with plain int, string and float types.
 * Neither class has methods, so filling and copying the fields is left to callers.
 */
using UnityEngine;

public class RowRelic
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt relic_index;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt relic_grade;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt relic_score;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString effect;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString target;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat value;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString type;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString file;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt count;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt enchant;
}

public class RowRelic_Copy
{
	public int relic_index;
	public int relic_grade;
	public int relic_score;
	public string effect;
	public string target;
	public float value;
	public string type;
	public string file;
	public int count;
	public int enchant;
}
