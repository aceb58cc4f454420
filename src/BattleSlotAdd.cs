/*
 * Shows cumulative gold against the gold cost of the next battle step, and lets the button advance
 * that step. Start caches both managers from the GameRoot object. Update refreshes the label and
 * the button every frame. BattleAdd uses the tdata and sdata values that Update last cached.
 */
using UnityEngine;

public class BattleSlotAdd : MonoBehaviour {

	private gamemgr gm;
	private BattleMgr bm;
	public GameObject value;
	public GameObject Ecthelp;
	public GameObject Reviewpopup;
	
	long tdata; 
	long sdata;
	// Use this for initialization
	void Start () {
		gm = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>();
		bm = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BattleMgr>();
	}
	
	// Update is called once per frame
	void Update () {
		// When every step in bd is done, the button stays disabled and the label keeps the last
		// cached values.
		if(bm.dub.BattleStep >= bm.dub.bd.Count){
			GetComponent<UIButton>().isEnabled = false;
			value.GetComponent<UILabel>().text = string.Format("{0:n0}",tdata) + "/" + string.Format("{0:n0}",(sdata*1000));
		}else{
			tdata = (long)gm.gddata.Total_Cumulative_Gold;
			sdata = bm.dub.bd[bm.dub.BattleStep].StatkGold ;
			
			// The cost is stored in thousands. For example, with tdata 2,500,000 and sdata 2000,
			// 2500 >= 2000 enables the button, and the label reads 2,500,000/2,000,000.
			if((tdata*0.001f) >= sdata)
			{
				GetComponent<UIButton>().isEnabled = true;
			}else{
				GetComponent<UIButton>().isEnabled = false;
			}
			value.GetComponent<UILabel>().text = string.Format("{0:n0}",tdata) + "/" + string.Format("{0:n0}",(sdata*1000));
		}
		
	}

	public void GoGoogle(GameObject obj)
	{
		obj.SetActive(false);

		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.infinitesummon");
	}

	public void BattleAdd()
	{

		// A saved value of 7 becomes 8 only once, which flags the unit screen to refresh and shows
		// the help object.
		if(ES2.Exists("file.es?encrypt=true&encryptiontype=obfuscate&password=PASSWORD_PLACEHOLDER"))
		{
			int in_data = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=PASSWORD_PLACEHOLDER");
			if(in_data == 7)
			{
				ES2.Save<int>(8,"file.es?encrypt=true&encryptiontype=obfuscate&password=PASSWORD_PLACEHOLDER");
				GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Unit/UnitMain").GetComponent<UnitSelect>().reflash = true;
				Ecthelp.SetActive(true);
			}
		}


		
		// The step is incremented before it is saved and the view refreshed, so reaching step 4
		// also opens the review popup.
		if((tdata*0.01f) >= sdata)
		{
			bm.dub.BattleStep++;
			if(bm.dub.BattleStep == 4)
			{
				Reviewpopup.SetActive(true);
			}
			bm.SaveBattle();
			bm.ReflashBattle();
		}
	}
}
