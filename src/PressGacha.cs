/*
 * Turns the lever while the press is held; when its rotation stops advancing, plays a sound and,
 * half a second later, triggers the parent's Graderesult effect.
 */
using System.Collections;
using UnityEngine;

public class PressGacha : MonoBehaviour
{
	private bool press;

	private float presstime;

	public GameObject lever;

	public GameObject parent;

	public AudioClip gachasound;

	private AudioSource source;

	private float reverse;

	private void Start()
	{
		source = GetComponent<AudioSource>();
	}

	private void OnEnable()
	{
		source = GetComponent<AudioSource>();
		press = false;
		reverse = 0f;
	}

	private void Update()
	{
		if (press)
		{
			presstime += Time.deltaTime;
			Debug.Log(reverse + " : " + lever.transform.localRotation.z);
			// reverse holds the previous z component, and the first rise in z ends the sweep.
			if (reverse >= lever.transform.localRotation.z)
			{
				reverse = lever.transform.localRotation.z;
				lever.transform.Rotate(new Vector3(0f, 0f, 1f), Time.deltaTime * -260f);
			}
			else
			{
				reverse = 0f;
				// The next frame then takes the else branch and resets the lever.
				press = false;
				// A missing key defaults to 2, so sound plays unless the value is 0.
				int sfx = PlayerPrefs.GetInt("Sfx", 2);
				if (sfx != 0)
				{
					source.PlayOneShot(gachasound);
				}
				StartCoroutine(PlayGacha());
			}
		}
		else
		{
			reverse = 0f;
			presstime = 0f;
			lever.transform.localRotation = default(Quaternion);
		}
	}

	private IEnumerator PlayGacha()
	{
		yield return new WaitForSeconds(0.5f);
		parent.GetComponent<Graderesult>().PlayEffect();
	}

	public void OnPress(bool isdown)
	{
		// Presses are ignored while nothing exists at that scene path.
		if (GameObject.Find("Gacha/Lever") != null)
		{
			press = isdown;
		}
	}
}
