using UnityEngine;
using System.Collections;

/// <summary>
/// Destroys its object after time seconds. Callers may call Start right after AddComponent and the
/// engine calls it again, so only the first call counts.
/// </summary>
public class DeleteDelay : MonoBehaviour
{
	public float time = 2f;
	bool started = false;

	public void Start()
	{
		if (started)
			return;
		started = true;
		StartCoroutine(DeleteAfter());
	}

	IEnumerator DeleteAfter()
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
