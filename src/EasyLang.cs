/*
 * Translates the text of a TMP_Text through Lang.T and turns each '/' into a line break. The
 * source is MyText when it is set, otherwise the text already on the component. With ToUpdate set,
 * any later change to text is processed again on the next Update.
 */
using UnityEngine;
using TMPro;

public class EasyLang : MonoBehaviour {

	[HideInInspector] public TMP_Text textObj;
	[HideInInspector] public string text = string.Empty;
	string oldText;

	public string MyText = string.Empty;
	public bool ToUpdate;

	// Use this for initialization
	void Start () {
		textObj = GetComponent<TMP_Text>();

		if (MyText != string.Empty && MyText != null) {
			text = MyText;
		} else {
			text = textObj.text;
		}

		TextWork();
	}

	void TextWork () {
		text = Lang.T(text);
		// '/' marks line breaks in the source strings, so a literal slash can't be shown.
		text = text.Replace('/', '\n');
		textObj.text = text;
		oldText = text;
	}

	public void RenameText (string txt) {
		text = txt;
		TextWork();
	}

	// Update is called once per frame
	void Update () {
		if (ToUpdate == false) { return; }

		// The stored translated text is passed through Lang.T again here, so only untranslated
		// keys should be assigned to text.
		if (oldText != text) {
			print("text: "+text+"*");
			TextWork();
			oldText = text;
		}
	}
}
