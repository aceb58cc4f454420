/*
 * Declares plain data holders for ranking, reward timing, player currencies and gold totals. The
 * player and gold classes each come in two versions: one with CodeStage AntiCheat Obscured fields,
 * and a _Copy version with the same names in plain types.
 */
using UnityEngine;
using System.Collections.Generic;


public class TempRank
{
	public int ranking;
}

public class UserRankData
{
	public int score;
	public int ranking;
}

public class UserRank
{
	public string id;
	/// <summary>
	/// Starts as an empty list, so a new UserRank never has a null gdata.
	/// </summary>
	public List<UserRankData> gdata = new List<UserRankData>();
}

public class RewardTimer
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble Start;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble End;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble RStart;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble REnd;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Count;
    /// <summary>
    /// Nine fixed values in rising order, from 180 to 21600, so indexes 0 to 8 are valid.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] time =
    new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[9] { 180, 300, 600, 1200, 1800, 3600, 7200, 10800, 21600 };

}

public class Userinfo
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong Gold = 0;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Gem = 0;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Ticket = 0;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt MaxTicket = 0;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble EndTicketTime = 0;
	
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Awaken = 0;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Reborn = 0;
	/// <summary>
	/// pickgrade starts at 1 while every other field starts at 0, both in this class and in its
	/// copy.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pickgrade = 1;
}


public class Userinfo_Copy
{
	public long Gold = 0;
	public int Gem = 0;
	public int Ticket = 0;
	public int MaxTicket = 0;
	public double EndTicketTime = 0;
	
	public int Awaken = 0;
	public int Reborn = 0;
	public int pickgrade = 1;
}


public class Goldinfo
{
   
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong Total_Cumulative_Gold;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong Acquisition_Cumulative_Gold;
}

public class Goldinfo_Copy
{

    public long Total_Cumulative_Gold;
    public long Acquisition_Cumulative_Gold;
}
