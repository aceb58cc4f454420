/*
 * Backs one card slot in the card lists, holding its RowCard and reacting to clicks differently on
 * each screen. SetCardInfo fills the slot. SelectCard either starts training or shows the card on
 * the main panel, and SelectMat and SelectMatEvo send it as material to the training or evolution
 * panels. SelectOvermat and SelectOvermatInsert turn a selection marker on and off for the
 * overcharge screen. Each path marks the chosen slot with an instance of effect[11] tagged
 * CardSelect. The Select methods other than the overcharge pair move the one tagged marker found
 * in the scene, while the overcharge methods give each slot its own child marker.
 */
using UnityEngine;


using CodeStage.AntiCheat.ObscuredTypes;

public class Cardinfo : MonoBehaviour {
	public RowCard rc;
	private cardtable cd;
	private UnitUI u;
	/// <summary>
	/// Only a target for TryGetValue in SelectCard, which overwrites it on every lookup.
	/// </summary>
	private DefaultData dd = new DefaultData();
	public bool LastCard;
	private GameObject objTemp;
	/// <summary>
	/// Tracks whether this slot's overcharge marker is on; it is set and cleared together with the
	/// marker child.
	/// </summary>
	public bool OverChargeSelect;

	
	/// <summary>
	/// cd is assigned only here, so SetCardInfo has to run before SelectCard takes its display path
	/// and reads cd.Dialouge.
	/// </summary>
	public void SetCardInfo(RowCard r)
	{
		rc = r;
		transform.FindChild("Unitimage").GetComponent<UISprite>().spriteName = rc.file;
		cd = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>();
	}
	
	public void SelectEnc()
	{
		GameObject.Find("Encyclopedia").GetComponent<EncMgr>().rcdata = rc;
		GameObject.Find("Encyclopedia").GetComponent<EncMgr>().ChangeInfo(LastCard);
	}
	public void OnCard()
	{
		
	}
	
	/// <summary>
	/// If a "Unit/Training" object exists, the click only starts training with this card's id.
	/// Otherwise the card is shown on card_Main and made the current card in gamemgr, and the
	/// marker is moved here in both cases.
	/// </summary>
	public void SelectCard()
	{
		objTemp = GameObject.Find("Unit/Training");
		if(objTemp != null)
		{
			objTemp.GetComponent<TrainingTask>().StartTraining((int)rc.id);
			
		}
		else
		{
			// The first eight children of EffectRoot are hidden so that only the effect picked
			// below stays visible.
			for(int k = 0; k < 8; k++)
			{
				GameObject.Find("EffectRoot").transform.GetChild(k).gameObject.SetActive(false);
			}
			// Grades below 7 use the _1 effect for the card's element and grade 7 or higher uses
			// _2; any element other than the four listed shows no effect.
			if (rc.gr < 7)
			{
				if(rc.att == "fire")
				{
					GameObject.Find("EffectRoot").transform.FindChild("e_card_fire_1").transform.localPosition = new Vector3(0,0,0);
					GameObject.Find("EffectRoot").transform.FindChild("e_card_fire_1").gameObject.SetActive(true);
				}
				if(rc.att == "water")
				{
					GameObject.Find("EffectRoot").transform.FindChild("e_card_water_1").transform.localPosition = new Vector3(0,0,0);
					GameObject.Find("EffectRoot").transform.FindChild("e_card_water_1").gameObject.SetActive(true);
				}
				if(rc.att == "earth")
				{
					GameObject.Find("EffectRoot").transform.FindChild("e_card_earth_1").transform.localPosition = new Vector3(0,0,0);
					GameObject.Find("EffectRoot").transform.FindChild("e_card_earth_1").gameObject.SetActive(true);
				}
				if(rc.att == "wind")
				{
					GameObject.Find("EffectRoot").transform.FindChild("e_card_wind_1").transform.localPosition = new Vector3(0,0,0);
					GameObject.Find("EffectRoot").transform.FindChild("e_card_wind_1").gameObject.SetActive(true);
				}
			}
			else
			{
				if(rc.att == "fire")
				{
					GameObject.Find("EffectRoot").transform.FindChild("e_card_fire_2").transform.localPosition = new Vector3(0,0,0);
					GameObject.Find("EffectRoot").transform.FindChild("e_card_fire_2").gameObject.SetActive(true);
				}
				if(rc.att == "water")
				{
					GameObject.Find("EffectRoot").transform.FindChild("e_card_water_2").transform.localPosition = new Vector3(0,0,0);
					GameObject.Find("EffectRoot").transform.FindChild("e_card_water_2").gameObject.SetActive(true);
				}
				if(rc.att == "earth")
				{
					GameObject.Find("EffectRoot").transform.FindChild("e_card_earth_2").transform.localPosition = new Vector3(0,0,0);
					GameObject.Find("EffectRoot").transform.FindChild("e_card_earth_2").gameObject.SetActive(true);
				}
				if(rc.att == "wind")
				{
					GameObject.Find("EffectRoot").transform.FindChild("e_card_wind_2").transform.localPosition = new Vector3(0,0,0);
					GameObject.Find("EffectRoot").transform.FindChild("e_card_wind_2").gameObject.SetActive(true);
				}
			}
			for(int i = 1; i < 8; i++)
			{
				GameObject.Find("card_Main/Star"+i).GetComponent<UISprite>().enabled = false;
			}
			// Lights Star1 up to Star gr, so a grade 4 card shows four of the seven stars.
			for(int i = 1; i < (int)rc.gr+1; i++)
			{
				GameObject.Find("card_Main/Star"+i).GetComponent<UISprite>().enabled = true;
			}
			
			GameObject.Find("card_Main/Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/"+rc.file) as Texture2D;
			
			// Name and theme come from cardtable's dialogue table by id; with no entry, both
			// labels keep their earlier text.
			if(cd.Dialouge.TryGetValue((int)rc.id, out dd))
			{
				GameObject.Find("card_Main/Name").GetComponent<UILabel>().text = dd.name;
				GameObject.Find("card_Main/Theme").GetComponent<UILabel>().text = dd.theme;
			}
			
			
			GameObject.Find("card_Main/Value").GetComponent<UILabel>().text = "x"+ rc.count.ToString();
			GameObject.Find("card_Main/Enchant").GetComponent<UILabel>().text = "+"+ rc.con.ToString();
			
			GameObject.Find("card_Main").GetComponent<MainCard>().rc = rc;
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().rc = rc;
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().SetCard();
			u = GameObject.FindGameObjectWithTag("UnitRoot").GetComponent<UnitUI>();
			u.DisableAll();
			
			// rc is replaced with the player's own list entry for this id, so later reads on this
			// slot see that entry's current values.
			rc = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(x => x.id == rc.id);
			
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().ReflashUnit();
		}
		
		
		// One CardSelect marker is kept: it is made from effect[11] only when none exists, and is
		// then moved to this slot.
		if(GameObject.FindGameObjectWithTag("CardSelect") == null)
		{
			GameObject fy = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[11]);
			fy.tag = "CardSelect";
			fy.SetActive(true);
			GameObject.FindGameObjectWithTag("CardSelect").transform.parent = transform;
			GameObject.FindGameObjectWithTag("CardSelect").transform.localPosition = new Vector3 (0,0,0);
		}
		else
		{
			GameObject.FindGameObjectWithTag("CardSelect").transform.parent = transform;
			GameObject.FindGameObjectWithTag("CardSelect").transform.localPosition = new Vector3 (0,0,0);
		}	
	}
	
	/// <summary>
	/// Turns this slot's overcharge selection on or off. The child named CardSelect is the toggle
	/// state, and ReflashCard runs after each change.
	/// </summary>
	public void SelectOvermat()
	{
		if(transform.FindChild("CardSelect") == null)
		{
			int prev = GameObject.Find("OverCharge").GetComponent<OverChargeUnit>().CardCount;
			int leave = GameObject.Find("OverCharge").GetComponent<OverChargeUnit>().GetMaxCard();
			// The free slots are the maximum minus those already chosen; with a maximum of 5 and 5
			// chosen, left is 0 and no marker is added.
			int left = leave - prev;
			
			if(left>0)
			{
				// A card needs at least two copies to be selected, so a single copy is never
				// offered.
				if(1< (int)rc.count){
					GameObject fy = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[11]);
					fy.tag = "CardSelect";
					fy.name = "CardSelect";
					fy.SetActive(true);
					fy.transform.parent = transform;
					fy.transform.localPosition = new Vector3 (0,0,0);
					OverChargeSelect = true;
					GameObject.Find("OverCharge").GetComponent<OverChargeUnit>().ReflashCard();
				}
			}
		}
		else
		{
			// Deselecting destroys this slot's own marker, found by the name set when it was
			// created.
			OverChargeSelect = false;
			Destroy(transform.FindChild("CardSelect").gameObject);
			GameObject.Find("OverCharge").GetComponent<OverChargeUnit>().ReflashCard();
		}
		
	}
	
	/// <summary>
	/// Same toggle as SelectOvermat, but with no slot limit, no copy check and no ReflashCard call.
	/// </summary>
	public void SelectOvermatInsert()
	{
		if(transform.FindChild("CardSelect") == null)
		{
			
			GameObject fy = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[11]);
			fy.tag = "CardSelect";
			fy.name = "CardSelect";
			fy.SetActive(true);
			fy.transform.parent = transform;
			fy.transform.localPosition = new Vector3 (0,0,0);
			OverChargeSelect = true;
			
		}
		else
		{
			OverChargeSelect = false;
			Destroy(transform.FindChild("CardSelect").gameObject);
			
		}
		
	}
	/// <summary>
	/// Shows this card as material on card_Stuff and enables Button_Enchant. The card also goes to
	/// the Training and OverTraining panels, but only where they exist.
	/// </summary>
	public void SelectMat()
	{
		for(int i = 1; i < 8; i++)
		{
			GameObject.Find("card_Stuff/Unitimage/Star"+i).GetComponent<UISprite>().enabled = false;
		}
		for(int i = 1; i < (int)rc.gr+1; i++)
		{
			GameObject.Find("card_Stuff/Unitimage/Star"+i).GetComponent<UISprite>().enabled = true;
		}
		
		GameObject.Find("Button_Enchant").GetComponent<UIButton>().isEnabled = true;
		GameObject.Find("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = true;
		GameObject.Find("card_Stuff/Unitimage/Count").GetComponent<UILabel>().enabled = true;
		// Unitimage_ is hidden, so the card texture shows in its place.
		GameObject.Find("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = false;
		
		GameObject.Find("card_Stuff/Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/"+rc.file) as Texture2D;
		// The count shown is taken from the player's card list by id, not from rc.
		GameObject.Find("card_Stuff/Unitimage/Count").GetComponent<UILabel>().text = (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(x => x.id == rc.id).count).ToString();
		
		
		if(GameObject.Find("Training")!=null)
		{
			GameObject.Find("Training").GetComponent<TrainingUnit>().SetMtl(rc);
		}
		if(GameObject.Find("OverTraining")!=null)
		{
			GameObject.Find("OverTraining").GetComponent<OverTrainingUnit>().SetMtl(rc);
		}
		
		// The marker is looked up by tag, so an instance made here keeps the name Instantiate gave
		// it.
		if(GameObject.FindGameObjectWithTag("CardSelect") == null)
		{
			GameObject fy = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[11]);
			fy.tag = "CardSelect";
			fy.SetActive(true);
			GameObject.FindGameObjectWithTag("CardSelect").transform.parent = transform;
			GameObject.FindGameObjectWithTag("CardSelect").transform.localPosition = new Vector3 (0,0,0);
		}
		else
		{
			GameObject.FindGameObjectWithTag("CardSelect").transform.parent = transform;
			GameObject.FindGameObjectWithTag("CardSelect").transform.localPosition = new Vector3 (0,0,0);
		}	
	}
	
	/// <summary>
	/// Works like SelectMat for the evolution screen, and also enables Button_Random.
	/// </summary>
	public void SelectMatEvo()
	{
		for(int i = 1; i < 8; i++)
		{
			GameObject.Find("card_Stuff/Unitimage/Star"+i).GetComponent<UISprite>().enabled = false;
		}
		for(int i = 1; i < (int)rc.gr+1; i++)
		{
			GameObject.Find("card_Stuff/Unitimage/Star"+i).GetComponent<UISprite>().enabled = true;
		}
		
		
		GameObject.Find("Button_Enchant").GetComponent<UIButton>().isEnabled = true;
		GameObject.Find("Button_Random").GetComponent<UIButton>().isEnabled = true;
		GameObject.Find("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = true;
		GameObject.Find("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = false;
		GameObject.Find("card_Stuff/Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/"+rc.file) as Texture2D;
		
		
		
		// Unlike SelectMat, there is no null check here, so an object named Evolution has to be in
		// the scene.
		GameObject.Find("Evolution").GetComponent<EvolutionUnit>().SetMtl(rc);
		
		
		if(GameObject.FindGameObjectWithTag("CardSelect") == null)
		{
			GameObject fy = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[11]);
			fy.tag = "CardSelect";
			fy.SetActive(true);
			GameObject.FindGameObjectWithTag("CardSelect").transform.parent = transform;
			GameObject.FindGameObjectWithTag("CardSelect").transform.localPosition = new Vector3 (0,0,0);
		}
		else
		{
			GameObject.FindGameObjectWithTag("CardSelect").transform.parent = transform;
			GameObject.FindGameObjectWithTag("CardSelect").transform.localPosition = new Vector3 (0,0,0);
		}	
	}
}
