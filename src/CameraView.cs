/*
 * Each 50 fps frame moves the camera a tenth of the way toward the static view, keeping its own z,
 * and adds random x/y shake while a quake's time lasts.
 */
using UnityEngine;

public class CameraView : MonoBehaviour
{
	public static Vector3 view;
	public static Vector3 MousePos { get { return Game.MouseWorld; } }
	static float quakePower, quakeTime;
	Vector3 pos;

	void Awake()
	{
		pos = transform.position;
		view = pos;
	}

	public static void Quake(float power, float time)
	{
		quakePower = power;
		quakeTime = time;
	}

	void Update()
	{
		pos = Vector3.Lerp(pos, new Vector3(view.x, view.y, pos.z), 0.1f * Game.deltaB);
		Vector3 shake = Vector3.zero;
		if (quakeTime > 0)
		{
			quakeTime -= Game.deltaB;
			// Power 50, for example, shakes up to ±0.1 units.
			float a = quakePower * 0.002f;
			shake = new Vector3(Random.Range(-a, a), Random.Range(-a, a), 0);
		}
		transform.position = pos + shake;
	}
}
