using UnityEngine;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;
/// <summary>
/// One record per mission. BattleInfo finds it by index and sets State to 2 when automation is
/// bought.
/// </summary>
public class BattleData
{
	public int index;
	public int Count;//AutoCount가 증가되는 주기
	public int State;
	public int RepeatCount;//자동 전투시 주기의 변화를 확인하기 위한 count
    public int AutoCount;//자동 전투시 +해주는  count
	public int Gold; //단차 증가값
	public int basegold;//시작시 지급되는 값
	public float time;//자동 단차 증가 시간
	public float Limittime;//몬스터 전투까지의 시간
	public double LastUpdateTime;
	public int grade;// 단위의 1-5
	public int StatkGold;
	public string name;
	public long autogold;
	public int autogem;
}
