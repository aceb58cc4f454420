using UnityEngine;

/// <summary>
/// Signs in to the leaderboard service, reports the player's gacha score and shows the
/// leaderboards.
/// </summary>
public class GameAchievement : MonoBehaviour
{
	public const string LeaderboardGacha = "leaderboard_gacha";

	public void StartGoogle()
	{
		Social.localUser.Authenticate((bool success) => {
			Debug.Log("Leaderboard sign-in: " + success);
		});
	}

	public void submitScore()
	{
		GameObject root = GameObject.FindGameObjectWithTag("GameRoot");
		if (root == null || !Social.localUser.authenticated)
			return;
		Social.ReportScore(root.GetComponent<gamemgr>().gachapoint, LeaderboardGacha, (bool success) => {
			Debug.Log("Score reported: " + success);
		});
	}

	public void showLeaderBoardsUI()
	{
		Social.ShowLeaderboardUI();
	}

	public void showLeaderBoard()
	{
		Social.ShowLeaderboardUI();
	}
}
