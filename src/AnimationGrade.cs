/*
 * Pops Window open with a scale tween each time this object is enabled, and shrinks and hides it
 * again when it is disabled or closed.
 */
using UnityEngine;

public class AnimationGrade : MonoBehaviour {
	public GameObject Window;

	float duration = 0.2f;
	float startDelay = 0.1f;
	Vector3 scaleTo = new Vector3(1f,1f,1f);
	/// <summary>
	/// The middle key overshoots to 1.9 times scaleTo at 70% of the time, so the window swells
	/// before settling at full size.
	/// </summary>
	AnimationCurve animationCurve = new AnimationCurve(
		new Keyframe(0f, 0f, 0f, 1f), 
		new Keyframe(0.7f,1.9f, 1f, 1f),
		new Keyframe(1f, 1f, 1f, 1f)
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
	
	void OnDisable(){
		CloseThisPopup();
	}

	public void CloseThisPopup(){
		// The scale drops to zero so the next tween grows the window from nothing.
		Window.transform.localScale = new Vector3(0,0,0);
		Window.SetActive(false);
		gameObject.SetActive(false);
	}
}
