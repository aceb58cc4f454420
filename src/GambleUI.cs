/*
 * Switches the panels of the gamble screen. ChangeUI toggles between the Basic and Compress
 * panels. GradeResultUI hides the menus, shows the result panel and records in compress whether an
 * object was passed. finalview hands that flag to gamemgr.CalcDataFinal before showing the final
 * view. ReturnBasicUI restores the menus and resets the result sub-panels.
 */
using UnityEngine;
using System.Security.Cryptography;

public class GambleUI : MonoBehaviour {
	public GameObject Menu;
	public GameObject BottomUI;
	public GameObject Basic;
	public GameObject Compress;
	public GameObject Graderesult;
	public GameObject BasicButton;
	
	public GameObject sub_result;
	public GameObject sub_resultview;
	public GameObject sub_resultfinal;
	
	public bool compress = false;
	
	public void ChangeUI(GameObject obj){
		if(obj == Basic)
		{
			Basic.SetActive(true);
			Compress.SetActive(false);
		}
		if(obj == Compress)
		{
			Basic.SetActive(false);
			Compress.SetActive(true);
		}
	}
	
	public void GradeResultUI(GameObject obj)
	{
		Menu.SetActive(false);
		BottomUI.SetActive(false);
		Basic.SetActive(false);
		Compress.SetActive(false);
		// A null argument marks a basic result, any object a compress result; finalview later
		// passes this flag on.
		if(obj == null)
			compress = false;
		else
			compress = true;
		
		Graderesult.SetActive(true);
	}
	
	public void ReturnBasicUI(){
		int Count = 0;
		// Reads a counter from the ES2 save; it stays 0 when the entry is absent.
		if(ES2.Exists ("file.es?encrypt=true&encryptiontype=obfuscate&password=PASSWORD_PLACEHOLDER"))
		{
			Count = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=PASSWORD_PLACEHOLDER");
		}
		
		// When the saved counter is exactly 1 it is advanced to 2, so the branch that also opens
		// the Unit screen and closes this one runs at most once per save.
		if(Count == 1)
		{
			ES2.Save<int>(2, "file.es?encrypt=true&encryptiontype=obfuscate&password=PASSWORD_PLACEHOLDER");
			Menu.SetActive(true);
			BottomUI.SetActive(true);
			
			// The BasicButton toggle picks which panel returns, Basic when on and Compress when
			// off.
			if(BasicButton.transform.GetComponent<UIToggle>().value)
			{
				Basic.SetActive(true);
			}
			else
			{
				Compress.SetActive(true);
			}
			
			// Resets the result panel to its first view so the next gamble starts from
			// "resultview".
			Graderesult.transform.FindChild("resultview").gameObject.SetActive(true);
			Graderesult.transform.FindChild("result").gameObject.SetActive(false);
			Graderesult.transform.FindChild("resultfinal").gameObject.SetActive(false);
			Graderesult.transform.FindChild("resultfinal/ResultItem").gameObject.SetActive(false);
			
			Graderesult.SetActive(false);
			GameObject.FindGameObjectWithTag( "GameRoot" ).transform.FindChild("RootScale/Unit").gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
		else
		{
			Menu.SetActive(true);
			BottomUI.SetActive(true);
			if(BasicButton.transform.GetComponent<UIToggle>().value)
			{
				Basic.SetActive(true);
			}
			else
			{
				Compress.SetActive(true);
			}
			
			Graderesult.transform.FindChild("resultview").gameObject.SetActive(true);
			Graderesult.transform.FindChild("result").gameObject.SetActive(false);
			Graderesult.transform.FindChild("resultfinal").gameObject.SetActive(false);
			Graderesult.transform.FindChild("resultfinal/ResultItem").gameObject.SetActive(false);
			
			Graderesult.SetActive(false);
		}
	}
	
	public void gambleview()
	{
		sub_result.SetActive(false);
		sub_resultview.SetActive(true);
		sub_resultfinal.SetActive(false);
	}
	
	public void grade3view()
	{
		sub_result.SetActive(true);
		sub_resultview.SetActive(false);
		sub_resultfinal.SetActive(false);
	}
	
	public void finalview()
	{
		// The final data is calculated before the final view is shown, using the flag set in
		// GradeResultUI.
		GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().CalcDataFinal(compress);
		
		sub_result.SetActive(false);
		sub_resultview.SetActive(false);
		sub_resultfinal.SetActive(true);
	}
}
/// <summary>
/// Plain record of an id, event name and score.
/// </summary>
public class GambleRank {
	public string id;
	public string eventname;
	public int score;
}
