using UnityEngine;

/// <summary>
/// Tab toggle that resets itself to selected and the others to unselected when hidden.
/// </summary>
public class TestToogle : MonoBehaviour {
	
	public GameObject[] disable;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
	}

	void OnDisable() {

		// The tab shows selected again the next time the group is enabled.
		transform.GetComponent<UIToggle>().value = true;
		for (int i = 0; i < disable.Length; i++) {
			disable[i].transform.GetComponent<UIToggle>().value = false;
		}
	}
}
