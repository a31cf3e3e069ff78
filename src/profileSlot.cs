/*
 * A save-profile slot button for slot number num. Start shows the saved name, rank and gold when
 * key "S"+num+"CharName" exists, or a "New" label otherwise. In delete mode, empty slots and the
 * slot in use are dimmed and disabled. Pressing the button loads or deletes the slot and then
 * loads a scene.
 */
using UnityEngine;

using TMPro;

public class profileSlot : MonoBehaviour {
public int num;
public bool DeleteMode;
bool HaveSave;

public void Start () {
 string _h = "S" + num;
 string _name = string.Empty;
 string _info = string.Empty;
 if(Saver.HasKey(_h + "CharName")){
  // The slot in use cannot be deleted, so it shows a warning instead of its data.
  if(Game.SaveSlot == num && DeleteMode){
   _name = Lang.T("YouCantDeleteYourSlot");
   SetOffSlot();
  }else{ 
   _name = Saver.GetString(_h+"CharName");
   _info = Lang.T("Rank") + ": " + Saver.GetInt(_h + "HFXRang");
   _info += "\n" + Lang.T("Gold") + ": " +Saver.GetInt(_h + "HFXGold");
   HaveSave = true;
  }
 }else{
  _name = "*"+Lang.T("New")+"*";
  if(DeleteMode) SetOffSlot();
 }
 transform.Find("Text").GetComponent<TMP_Text>().text = _name;
 transform.Find("Text2").GetComponent<TMP_Text>().text = _info;
}


 void SetOffSlot () {
  SpriteRenderer spr = GetComponent<SpriteRenderer>();
  Vector4 v4 = spr.color;
  v4.w = 0.42f;
  spr.color = v4;
 
  transform.Find("Text").localPosition = new Vector3(0,0,-1);
  GetComponent<Button>().ButtonOn(false);
 }

string LangT(string _txt){
 string _res = Lang.T(_txt);
 return _res;
}


//**********************************************
 void PressIt () {
  if(DeleteMode) return;
  Game.SaveSlot = num;
  // Sets a default name numbered from 1, so slot 0 gets the translated "Hero" text followed by 1.
  Game.CharName = Lang.T("Hero") + " " + (Game.SaveSlot + 1);
  Game.it.LOAD();
  Game.it.LoadLEVEL("TITLE",string.Empty,0f);
 }

 void Deleter () {
  if(!DeleteMode) return;
  Game.it.DeleteSAVE(num);
  // Reloads the profiles scene so every slot shows the new state.
  Game.it.LoadLEVEL("PROFILES",string.Empty,0f);
 }
}
