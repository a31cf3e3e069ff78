/*
 * On waking under a Block, moves up one level and follows that block at Offset; the followed block
 * is static, so all instances share it.
 */
using UnityEngine;

public class Direction : MonoBehaviour
{
	public static Transform targetBlock;
	public Vector3 Offset = new Vector3(0, 0.75f, -2);

	void Awake()
	{
		if (transform.parent && transform.parent.GetComponent<Block>())
		{
			targetBlock = transform.parent;
			transform.parent = transform.parent.parent;
		}
	}

	void Update()
	{
		if (targetBlock) transform.position = targetBlock.position + Offset;
	}
}
