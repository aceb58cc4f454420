/*
 * Boss row record whose fields use CodeStage AntiCheat Obscured types. The hp array stays null
 * until Init is called.
 */
using UnityEngine;

public class RowBoss
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt boss_index;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString file;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString boss_name;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString attr;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString boss_talk;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt limit_time;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cooltime;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] hp; //You can enter up to 20 max.

    /// <summary>
    /// Allocates twenty zeroed entries and replaces any earlier array, so hp indexes run from 0 to
    /// 19.
    /// </summary>
    public void Init()
    {
        hp = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[20];
    }
}
