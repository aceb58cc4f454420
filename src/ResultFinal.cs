/*
 * Tallies gacha results by grade and turns them into a point total. StartGamble sets the maximum
 * count the gauge fills against. Each updateResult call stores one grade's count, recomputes the
 * total count and weighted points, refreshes the labels and gauge, and writes the points to
 * gamemgr.gachapoint. FinalCount clears the tallies for the next run.
 */
using UnityEngine;

public class ResultFinal : MonoBehaviour {

	public GameObject[] Grade;
	public GameObject LeftCount;
	public GameObject RightCount;
	public GameObject Point;
	public GameObject Gage;

	public GameObject Score;
	public GameObject RankingButton;
	public GameObject BestScore;
	public GameObject BestRanking;

	/// <summary>
	/// One slot per grade index 0 to 5, as passed to updateResult.
	/// </summary>
	int[] TotalCount = new int[6];
	int countdata;
	int totalpoint;
	int maxcount;
	
	void Start () {
		for (int i=0; i<6; i++) {
			TotalCount [i] = 0;
		}
	}

	public void StartGamble(int num){
		maxcount = num;
		RightCount.GetComponent<UILabel> ().text = string.Format ("{0:n0}", num);
	}

	public void SetResultUI(bool value){
		if (value) {
			Score.SetActive (true);
			RankingButton.SetActive (true);
			BestScore.SetActive (true);
			BestRanking.SetActive (false);
		} else {
			Score.SetActive (false);
			RankingButton.SetActive (false);
			BestScore.SetActive (false);
			BestRanking.SetActive (false);
		}
	}

	public void updateResult (int num, int count) {
		Grade [num].GetComponent<UILabel> ().text = "x" + string.Format ("{0:n0}", count);
		TotalCount [num] = count;

		countdata = 0;
		totalpoint = 0;

		// Weights grow fourfold per grade: 1, 4, 16, 64, 256, 1024; counts [3,1,0,0,0,0] give
		// countdata 4 and totalpoint 7.
		for (int i=0;i<6;i++){
			countdata += TotalCount [i];
			if (i == 0) {
				totalpoint += TotalCount [i];
			}
			if (i == 1) {
				totalpoint += TotalCount [i] * 4;
			}
			if (i == 2) {
				totalpoint += TotalCount [i] * 16;
			}
			if (i == 3) {
				totalpoint += TotalCount [i] * 64;
			}
			if (i == 4) {
				totalpoint += TotalCount [i] * 256;
			}
			if (i == 5) {
				totalpoint += TotalCount [i] * 1024;
			}
		}
		LeftCount.GetComponent<UILabel> ().text = string.Format("{0:n0}", countdata);
		Point.GetComponent<UILabel> ().text = string.Format ("{0:n0}", totalpoint);
		Gage.GetComponent<UISlider> ().value = ((float)countdata / (float)maxcount);
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().gachapoint = totalpoint;
	}

	public void FinalCount(){
		for (int i=0; i<6; i++) {
			TotalCount [i] = 0;
		}
	}
}
