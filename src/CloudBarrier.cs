/*
 * Moves this object up or down to follow the highest point among the active SubLevels. That height
 * is rechecked twice a second, clamped to MinHigh..MaxHigh, and eased toward with Lerp. The static
 * High keeps the raw, unclamped maximum.
 */
using UnityEngine;

public class CloudBarrier : MonoBehaviour
{
	public float MinHigh;
	public float MaxHigh;
	public static float High;

	SubLevels[] Subs;

	Transform trans;
	public Transform CURSOR;

	float updateTimer;

	void Awake()
	{
		trans = transform;
		trans.position = new Vector3(trans.position.x, -20, trans.position.z);
		Subs = FindObjectsOfType(typeof(SubLevels)) as SubLevels[];
	}

	void CheckAllSubLevels()
	{
		if (updateTimer > Time.time)
		{
			return;
		}
		updateTimer = Time.time + 0.5F;
		// -20 is the floor used when no SubLevel is on, and it matches the starting height set in
		// Awake.
		High = -20;
		foreach (SubLevels _sub in Subs)
		{
			if (_sub.isOn)
			{
				if (High < _sub.HighestLevelPoint)
				{
					High = _sub.HighestLevelPoint;
				}
			}
		}
	}

	void Update()
	{
		CheckAllSubLevels();

		float Y = Mathf.Clamp(High,MinHigh,MaxHigh);
		Vector3 _SR = new Vector3(0, Y, trans.position.z);
		trans.position = Vector3.Lerp(trans.position, _SR, 5 * Time.deltaTime);
	}
}
