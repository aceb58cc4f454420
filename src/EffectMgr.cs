using UnityEngine;

/// <summary>
/// Holds the effect prefabs on "EffectPos"; scripts copy effect[i] with Instantiate.
/// </summary>
public class EffectMgr : MonoBehaviour
{
	public GameObject[] effect;
}
