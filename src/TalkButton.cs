/*
 * Shows a translated answer; pressing the button stores that text in Game.Answer and closes the
 * menu.
 */
using UnityEngine;

using TMPro;

public class TalkButton : MonoBehaviour {
  string answer = string.Empty;

public void SetAnswer (string txt){
 txt = Lang.T(txt);
 transform.Find("Text").GetComponent<TMP_Text>().text = txt;
 answer = txt;
}

void PressIt () {
 Game.Answer = answer;
 Game.it.CloseMenu(1);
}
}
