/*
 * Reads the "Sfx" pref (default 2) in both Awake and Start: 0 mutes this object's AudioSource, 1
 * unmutes it, and any other value, the unset default included, leaves mute unchanged.
 */
using UnityEngine;

public class MuteSound : MonoBehaviour {



    void Awake () {
        int val = PlayerPrefs.GetInt("Sfx", 2);

        if (val == 0)
        {
            GetComponent<AudioSource>().mute = true;
        }
        if (val == 1)
        {
            GetComponent<AudioSource>().mute = false;
        }
    }

    void Start () {
        int val = PlayerPrefs.GetInt("Sfx", 2);

        if (val == 0)
        {
            GetComponent<AudioSource>().mute = true;
        }
        if (val == 1)
        {
            GetComponent<AudioSource>().mute = false;
        }
    }
	
}
