// Stand-in for the NGUI widgets that the scripts use: each keeps the fields that the code sets and
// reads; nothing is drawn. A tween sets its end value at once.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = Color.white;
	public int width, height;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0, 0, 1, 1);
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public string normalSprite = "";
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIScrollBar : UISlider { }

/// <summary>NGUI builds the open list's labels from items; here the labels under the child "Items" show
/// the items in order, kept in step each frame while the list is shown.</summary>
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	void LateUpdate()
	{
		Transform list = transform.FindChild("Items");
		for (int i = 0; list != null && i < list.childCount && i < items.Count; i++)
			list.GetChild(i).GetComponent<UILabel>().text = items[i];
	}
}

public class UIPanel : MonoBehaviour
{
	public int startingRenderQueue, sortingOrder;
}

/// <summary>Lays its children out in NGUI; nothing is drawn here, so Reposition has nothing to do.</summary>
public class UITable : MonoBehaviour
{
	public void Reposition() { }
}

public class UITweener : MonoBehaviour
{
	public float duration, delay;
	public AnimationCurve animationCurve;
}

public class TweenScale : UITweener
{
	public Vector3 to;
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		var tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
		tween.duration = duration;
		tween.to = scale;
		go.transform.localScale = scale;
		return tween;
	}
}

public class TweenPosition : UITweener { }
