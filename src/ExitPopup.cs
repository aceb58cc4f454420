/*
 * Pops Window open with an overshooting scale tween when enabled, and closes it when disabled. It
 * can also quit the application. Each close puts Time.timeScale back to 1.
 */
using UnityEngine;

public class ExitPopup : MonoBehaviour {
	public GameObject Window;
	
	float duration = 0.2f;
	float startDelay = 0.1f;
	Vector3 scaleTo = new Vector3(1f,1f,1f);
	/// <summary>
	/// The curve overshoots to 1.2 at 70% of the time, and its last key has a flat out-tangent so
	/// the scale lands at 1.
	/// </summary>
	AnimationCurve animationCurve = new AnimationCurve(
		new Keyframe(0f, 0f, 0f, 1f), 
		new Keyframe(0.7f,1.2f, 1f, 1f),
		new Keyframe(1f, 1f, 1f, 0f)
		);
	
	// Use this for initialization
	void init(){
		
		if(Window != null){
			Window.SetActive(true);
			TweenScale tween = TweenScale.Begin(Window,duration,scaleTo);
			tween.duration = duration;
			tween.delay = startDelay;
			tween.animationCurve = animationCurve;
		}
		
	}
	void OnEnable(){
		init();
	}
	public void GameExit()
	{
		Application.Quit();
	}
	
	void OnDisable(){
		CloseThisPopup();
	}
	
	public void CloseThisPopup(){
		Window.transform.localScale = new Vector3(0,0,0);
		Window.SetActive(false);
		// Because OnDisable also calls this, disabling the popup any other way still restores
		// normal time speed.
		Time.timeScale = 1;
		gameObject.SetActive(false);
	}
}
