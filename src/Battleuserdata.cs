/*
 * Holds the player's saved battle records, which other code searches by index.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

public class Battleuserdata
{
    public List<BattleData> bd;
    /// <summary>
    /// Starts at 1 rather than 0.
    /// </summary>
    public int BattleStep = 1;
    public int BattleAutoStep;

    /// <summary>
    /// 생성자
    /// </summary>
    public Battleuserdata()
    {
        bd = new List<BattleData>();
    }
}
