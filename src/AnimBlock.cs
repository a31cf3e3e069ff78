/*
 * A serializable set of seven sprites, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class AnimBlock
{
	public Sprite idle;
	public Sprite hurted;
	public Sprite hurt;
	public Sprite hurt2;
	public Sprite hurt3;
	public Sprite crush;
	public Sprite charge;
}
