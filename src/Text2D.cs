/*
 * Builds a TextMeshPro label from a base text, an optional integer and string variable, and an end
 * text, reading the variables from Game or from a Vars script. Start renders the label once.
 * AlwaysWork re-renders it every frame, while SpecialMode re-renders it only when a watched value
 * such as gold or the character name changes. A positive LifeTime turns it into floating text that
 * drifts, fades and then destroys itself.
 */
using UnityEngine;

using TMPro;

public class Text2D : MonoBehaviour {
[HideInInspector]
public string text = string.Empty;

public bool AlwaysWork;

public bool isGameVariables = true;
public string INT = string.Empty;
public string STR = string.Empty;
public string TextEnd = string.Empty;
bool TextTrue;

public bool TranslateIt;

[HideInInspector]
public TMP_Text textObj;

private TextMeshPro TMPmesh;

/// <summary>
/// Starts above 1, so the text stays fully opaque until alpha falls below 1 during the fade.
/// </summary>
public float alpha = 2; 

public Vars VarsScript;

public float LifeTime;
public float speedColor;

public Vector2 speed;

public string SpecialMode;
string oldName;

int oldNum = -111111;

string _str = string.Empty;

//-------------------------------
 void Awake () {
  TMPmesh = GetComponent<TextMeshPro>();
  textObj = GetComponent<TMP_Text>();
  
  // The text typed into the component becomes the base text.
  text = textObj.text;
 }
 
 void Start () {
  TextWork();
 }

 void Update () {
  CheckSpecialMode();
  if(AlwaysWork) TextWork();
  if(LifeTime > 0.0001f) OtherWork();
 }
 
 void TextWork () {
  string _str1 = text;
  string _str2 = TextEnd;
  
  if(TranslateIt){
   _str1 = Lang.T(text);
   _str2 = Lang.T(TextEnd);
  }
  
  string _str21 = string.Empty;
  string _str22 = string.Empty;
  // A Vars script takes precedence; isGameVariables applies only when none is set.
  if(!VarsScript){
   if(isGameVariables) {
    if(INT != string.Empty) _str22 = string.Empty + Game.I[INT];
    if(STR != string.Empty) _str21 = Game.S[STR];
   }
  }else{
   if(INT != string.Empty) _str22 = string.Empty + VarsScript.I[INT];
   if(STR != string.Empty) _str21 = VarsScript.S[STR];
  }
  
  // The order is base, number, string, end: "Score: " with INT value 50 and TextEnd "!" gives
  // "Score: 50!".
  string _str3 = _str1 + _str22 + _str21 + _str2;
  textObj.text = _str3;
  
 }
 
 
 public void RenameText (string txt) {
  text = txt;
  TextWork();
 }
 
 public void SetNumbers (string txt, int n1) {
  // Skips translation and variables.
  text = txt + n1;
  textObj.text = text;
 }
 
 public void SetTextColor (Vector4 v4) {
  // Keeps the current alpha so an ongoing fade is not undone.
  v4.w = TMPmesh.color.a;
  TMPmesh.color = v4;
 } 
  
 
 void OtherWork () {
  // Lifetime and motion are frozen while any menu is open.
  if(Game.Menus.Count > 0) return;
  
  LifeTime -= Game.delta;
  
  if(LifeTime <= 0){
   Destroy(gameObject);
   return;
  }
  
  transform.Translate(speed*Time.deltaTime, Space.World);
  Vector4 v4 = TMPmesh.color;
  // Alpha falls by speedColor per second and is clamped to 0..1 only when applied.
  alpha -= speedColor*Time.deltaTime;
  v4.w = Mathf.Clamp(alpha,0,1);
  TMPmesh.color = v4;
 }
 
 void CheckSpecialMode () {
  if(Game.isEmpty(SpecialMode)) return;
  switch(SpecialMode){
   case"profile":
    if(Game.CharName != oldName){
     oldName = Game.CharName;
     RenameText(Lang.T("Profiles")+":\n" + Game.CharName);
    }
    break;
   case"name":
    if(Game.CharName != oldName){
     oldName = Game.CharName;
     RenameText(Game.CharName);
    }
    break;
   case"gold":
    if(HeroFX.Gold != oldNum){
     oldNum = HeroFX.Gold;
     RenameText(Lang.T("Gold") + ": " + Lang.SetNumDots(HeroFX.Gold));
    }
    break;
   case"diff":
    if(Game.I["Diff"] != oldNum){
     oldNum = Game.I["Diff"];
     string diff = "Normal"; 
     // Diff -1 is Easy, +1 is Hard, and any other value is Normal.
     if(oldNum == -1) diff = "Easy";
     if(oldNum == +1) diff = "Hard";
     RenameText(Lang.T("Difficulty") + ":  " + Lang.T(diff));
    }
    break;
    
   case"stars":
    if(HeroFX.AllStars != oldNum){
     oldNum = HeroFX.AllStars;
     RenameText(""+HeroFX.AllStars);
    }
    break;
   case"levelNum":
    if(Match3.it && Match3.QUESTNUM != oldNum){
    oldNum = Match3.QUESTNUM;
    RenameText(Lang.T("Level") + ": " + Match3.QUESTNUM);
    }
    break;
  }
 }

}
