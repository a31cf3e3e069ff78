/*
 * Hides by shifting 2000 units left and down from the position first seen by ON, and shows by
 * moving back to it.
 */
using UnityEngine;

public class HUDFX : MonoBehaviour
{
	Vector3 initPos;
	bool inited;

	public void ON(bool _on)
	{
		if (!inited)
		{
			inited = true;
			initPos = transform.localPosition;
		}
		if (_on) transform.localPosition = initPos;
		else transform.localPosition = initPos + new Vector3(-2000, -2000, 0);
	}
}
