/*
 * Shows one tooltip text for a short time. Show sets the text and the timer, and Update counts the
 * timer down, hiding the panel by pushing it 1000 units back in z.
 */
using UnityEngine;
using TMPro;

public class Tips : MonoBehaviour
{
	private TMP_Text textMesh;
	public static Tips it;
	private float timer;
	private Transform trans;
	private Vector3 initPos;
	private string oldText;

	private void Awake()
	{
		it = this;
		trans = transform;
		initPos = trans.localPosition;
		// The panel starts hidden and stays back until Show arms the timer.
		trans.localPosition += new Vector3(0f, 0f, -1000f);
		textMesh = transform.Find("Text").GetComponent<TMP_Text>();
		oldText = string.Empty;
		timer = 0f;
	}

	private void Update()
	{
		if (timer <= 0.001f)
		{
			return;
		}
		timer -= Game.deltaB * 0.02f;
		Vector3 localPosition = initPos;
		if (timer <= 0.02f)
		{
			timer = 0f;
			localPosition.z -= 1000f;
		}
		else if (Game.MENU && Game.MENU.name == "PauseMenu")
		{
			// Shift the panel while the pause menu is open.
			localPosition.x += 0.6f;
			localPosition.y += 2.2f;
		}
		trans.localPosition = localPosition;
	}

	public void Show(string text, float _timer=0.1f)
	{
		if (Game.isEmpty(text))
		{
			return;
		}
		timer = _timer;
		// Translate only when the key changes, so repeated calls just refresh the timer.
		if (text != oldText)
		{
			oldText = text;
			string s = Lang.T(text);
			s = s.Replace("/", "\n");
			textMesh.text = s;
		}
	}
}
