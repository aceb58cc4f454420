using UnityEngine;

/// <summary>
/// On each Compress_entity button: how many draws a press of that button makes.
/// </summary>
public class GambleCompress : MonoBehaviour
{
	public int resultCount = 10;

	public int GetResultCount()
	{
		return resultCount;
	}
}
