/*
 * Pops a window open with a short, overshooting scale tween whenever the popup is enabled, and
 * resets and hides it when closed.
 */
using UnityEngine;

public class SimplePopup : MonoBehaviour
{
	public GameObject Window;

	private float duration = 0.2f;
	private float startDelay = 0.1f;
	private Vector3 scaleTo = new Vector3(1, 1, 1);
	/// <summary>
	/// The keys reach 1.2 at 70% of the tween, so the window grows past full size to 1.2 and then
	/// settles at 1.
	/// </summary>
	private AnimationCurve animationCurve = new AnimationCurve(
		new Keyframe(0.0f, 0.0f, 0f, 1),//start of the curve: x 0, y 0, left tangent 0f(flat), right tangent 1f(45 degree angle) 
		new Keyframe(0.7f, 1.2f, 1f, 1f),
		new Keyframe(1, 1, 1f, 0f));

	private void init()
	{
		if (Window != null)
		{
			Window.SetActive(true);
			TweenScale tween = TweenScale.Begin(Window, duration, scaleTo);
			tween.duration = duration;
			tween.delay = startDelay;
			tween.animationCurve = animationCurve;
		}
	}

	void OnEnable()
	{
		init();
	}

	void OnDisable()
	{
		CloseThisPopup();
	}

	public void CloseThisPopup()
	{
		// Setting the scale to 0 makes the next open tween grow from nothing. Closing also forces
		// timeScale back to 1.
		Window.transform.localScale = new Vector3(0, 0, 0);
		Window.SetActive(false);

		Time.timeScale = 1.0f;

		this.gameObject.SetActive(false);
	}
}
