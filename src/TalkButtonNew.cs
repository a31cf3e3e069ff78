/*
 * Stores the pressing button's MenuTalk entry as Game.Answer and closes the menu.
 */
using UnityEngine;

public class TalkButtonNew : MonoBehaviour {

public void AnswerIt(Button _btn){
Game.Answer = _btn.MASTER.MenuTalk[_btn.SlotNum];
Game.it.CloseMenu(1);
}

}
