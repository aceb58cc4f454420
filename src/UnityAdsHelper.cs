/*
 * Initializes Unity Ads when the platform supports it and shows a rewarded video from
 * rewardedVideoZone. It calls the game root's reward method only after a finished view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class UnityAdsHelper : MonoBehaviour {



	void Awake()
	{
		if (Advertisement.isSupported) 
		{ // If the platform is supported by Unity Ads,'
			Advertisement.allowPrecache=true;
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);	
			
		}
		else 
		{
			Debug.Log("Platform not supported");
		}
		
	}


	/// <summary>
	/// Polls once per frame until the zone is ready, then shows the ad.
	/// </summary>
	IEnumerator ReadyAdvertisement()
	{

		while (!Advertisement.isReady("rewardedVideoZone"))
		{
			yield return null;
		}

		ShowAdvertisement();
	}

	public void ShowAdvertisement()
	{
		// When the zone is not ready, nothing is shown and no callback runs.
		if (Advertisement.isReady("rewardedVideoZone")) 
		{
			Advertisement.Show ("rewardedVideoZone", new ShowOptions {
				pause = false,
				resultCallback = result => {
					Debug.Log (result.ToString ());
					switch (result.ToString ())
					{
					case "Failed" :
						break;
					case "Skipped":                                        
						break;
					case "Finished":
						GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().ClickRewardButton();
						break;
					}
				}
			});
		}
		else
		{
		}
	}
}
