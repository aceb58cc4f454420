using UnityEngine;

/// <summary>
/// On each fighting card: its power and the time since its last hit. The attack animation's event
/// (Attack) hurts the boss by Power times that time.
/// </summary>
public class BossBattleUnitInfo : MonoBehaviour
{
	public int Power;
	public float time;

	void Update()
	{
		time += Time.deltaTime;
	}

	public void Attack()
	{
		Transform t = transform;
		while (t != null && t.GetComponent<BossBattle>() == null)
		{
			t = t.parent;
		}
		if (t == null)
			return;
		t.GetComponent<BossBattle>().Dmg(Power, time);
		time = 0;
	}
}
