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
		Tips.it = this;
		this.trans = base.transform;
		this.initPos = this.trans.localPosition;
		this.trans.localPosition += new Vector3(0f, 0f, -1000f);
		this.textMesh = base.transform.Find("Text").GetComponent<TMP_Text>();
		this.oldText = string.Empty;
		this.timer = 0f;
	}

	private void Update()
	{
		if (this.timer <= 0.001f)
		{
			return;
		}
		this.timer -= Game.deltaB * 0.02f;
		Vector3 localPosition = this.trans.localPosition;
		localPosition = this.initPos;
		if (this.timer <= 0.02f)
		{
			this.timer = 0f;
			localPosition.z -= 1000f;
		}
		else if (Game.MENU && Game.MENU.name == "PauseMenu")
		{
			localPosition.x += 0.6f;
			localPosition.y += 2.2f;
		}
		this.trans.localPosition = localPosition;
	}

	public void Show(string text, float _timer=0.1f)
	{
		if (Game.isEmpty(text))
		{
			return;
		}
		this.timer = _timer;
		if (text != this.oldText)
		{
			this.oldText = text;
			string s = Lang.T(text);
			s = s.Replace("/", "\n");
			this.textMesh.text = s;
		}
	}
}
