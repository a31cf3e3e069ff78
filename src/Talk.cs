/*
 * Runs a dialogue menu. SendText sets the line to show, SendAnswers fills the answer buttons, and
 * Update types the text out, moves the speaker's face and closes the menu on input. The face
 * object is static and shared by successive Talk menus. Start builds it from Game.TalkFace only
 * when the requested face name differs, and otherwise reuses and repositions it; it then clears
 * Game.TalkFace so each request is used once. Closing stores the choice in Game.Answer, where "x"
 * means cancelled in ask mode.
 */
using UnityEngine;

using TMPro;

public class Talk : Vars {
public TalkButton[] Buttons;
private float timer;
TMP_Text TextObject;
GameObject ButtonsObject;
GameObject DirectTalk;

string TalkText;
string[] Answers;

[HideInInspector]
public bool AskMode;
///TalkFace
public static GameObject TalkFace;
public static Animator TalkFaceAnimator;
public static Vector3 FaceStartScale;
public static string TalkFaceName;

Vector3 FacePosCorrect;
bool StopTalkText;
float delayText;

int wordLength;
//--------------------------------------------------
 void Awake () {
  TalkText = string.Empty;
  
  Transform _t = transform.Find("Menu/Frame/Text");
  // Two layouts are supported: the text inside a frame, or directly under Menu.
  if(!_t) _t = transform.Find("Menu/Text");
  if(_t) TextObject = _t.GetComponent<TMP_Text>();
  
  _t = transform.Find("Menu/Buttons");
  if(_t){ ButtonsObject = _t.gameObject; ButtonsObject.SetActive(false);}
  
  _t = transform.Find("Menu/DirectTalk");
  if(_t){ DirectTalk = _t.gameObject; DirectTalk.SetActive(false);}
  
  // Opening time; Exit ignores input for the first 0.35 seconds so the input that opened the menu
  // does not close it.
  timer = Time.unscaledTime;
   Game.Answer = string.Empty;
 }

 void Start () {
  // If no face is requested, any face left from an earlier talk is removed.
  if(!Game.TalkFace){
   if(TalkFace) Destroy(TalkFace);
  }else{
   ///TalkFace 
   if(DirectTalk) DirectTalk.SetActive(true);
   
  if(!TalkFace || Game.TalkFaceName != TalkFaceName){
   if(TalkFace) Destroy(TalkFace);
   
  TalkFace = Instantiate(Game.TalkFace);
  
   EventFX _ev = TalkFace.GetComponent<EventFX>();
   if(_ev){
   FacePosCorrect = _ev.PosCorrect + new Vector3(0,0.75f,0);
   }
   Vector3 _sc = TalkFace.transform.localScale;
   //Make it to right
   if(Game.TalkPos.x >= 0.1f) _sc.x = _sc.x * -1;
   TalkFace.transform.localScale = new Vector3(_sc.x * 1.5f,_sc.y * 1.5f,_sc.z);
   
   //for new talk
   TalkFace.name = Game.TalkFace.name;
   TalkFaceName = TalkFace.name;
   
   Game.it.ToHUDLayer(TalkFace);
  Vector3 _npos = transform.position + Game.TalkPos + FacePosCorrect;
   if(Game.TalkPos.x >= 0.1f) TalkFace.transform.position = _npos + new Vector3(1,0,0);
   else TalkFace.transform.position = _npos - new Vector3(1,0,0);
   
   TalkFaceAnimator = TalkFace.GetComponent<Animator>();
   if(TalkFaceAnimator) TalkFaceAnimator.CrossFade(Game.TalkAnim, 0.01f);
   
   FaceStartScale = TalkFace.transform.localScale;
   TalkFace.transform.localScale = FaceStartScale * Game.TalkScale;
  }else{
   TalkFace.transform.position = transform.position + Game.TalkPos + FacePosCorrect;
    if(TalkFaceAnimator) TalkFaceAnimator.CrossFade(Game.TalkAnim, 0.01f);
  }     
  }
  Game.TalkFace = null;
 }

 void TalkFacePosition () {
   if(!TalkFace) return;
   
   Vector3 _npos = transform.position + Game.TalkPos + FacePosCorrect;
   // Each tick the face moves a fraction of the way toward its target, scaled by Game.deltaB.
   TalkFace.transform.position = Vector3.Lerp(TalkFace.transform.position, _npos, 0.35f * Game.deltaB);
   
   if(DirectTalk){
    Vector3 _pos = DirectTalk.transform.position;
    _pos.x = TalkFace.transform.position.x - 1.5f;
    DirectTalk.transform.position = _pos;
   }
 }
 
 void OnDestroy () {
  // Pushes the face 200 units back in z instead of destroying it, so the static object is still
  // there for a later Talk to reuse.
  if(TalkFace)TalkFace.transform.position -= new Vector3(0,0,200);
 } 

 void Update () {
  Exit();
  TalkTextWork();
  
  TalkFacePosition();
 }

 void Exit () {
  // Only the top menu reacts to input.
  if(Game.MENU != gameObject) return;
  if(timer + 0.35f > Time.unscaledTime) return;
  
  // With no answers, escape or a click closes the menu. In ask mode only the listed keys close it,
  // and they set the answer to "x"; a mouse click does not close it.
  if(!AskMode){
   if(Input.GetKeyDown("escape") || Input.GetMouseButtonDown(0)) Game.it.CloseMenu(1);
  }else{
   if(Key.GetKeyDown(Key.KEYSTRIKE) || Key.GetKeyDown(Key.KEYJUMP) || Key.GetKeyDown(Key.KEYACT) || Key.GetKeyDown("return") 
   || Key.GetKeyDown("escape")) {Game.Answer = "x"; Game.it.CloseMenu(1);}
  }
 }

//--------------------------

public void SendText (string text){
 // The text may be a language key; "/" marks line breaks.
 if(Lang.S.ContainsKey(text)) text = Lang.S[text];
  text = text.Replace("/","\n");
 
 TalkText = text;
 }
 
public void SendAnswers (string text){
 if(ButtonsObject) ButtonsObject.SetActive(true);
 else return;
 AskMode = true;
 
 // Answers are separated by "/". Buttons beyond the answer count are hidden, and answers beyond
 // the button count are ignored.
 Answers = text.Split('/');
 
 for(int i = 0; i < Buttons.Length; i++){
  if(Answers.Length > i) Buttons[i].SetAnswer(Answers[i]);
  else Buttons[i].gameObject.SetActive(false);
 }
 
}

 //--------------------------
//Текст появляется постепенно
 void TalkTextWork () {
  if(StopTalkText) return;
  delayText += Game.deltaB;
  
  // Sets letters per unit of Game.deltaB; for example, deltaB 0.016 reveals about 16 characters
  // per tick.
  float _wordTime = 1000f;
  
  if(wordLength < TalkText.Length){
   wordLength += Mathf.RoundToInt( _wordTime * Game.deltaB);
   if(wordLength > TalkText.Length) wordLength = TalkText.Length;
   
   TextObject.text = TalkText.Substring(0,wordLength);
  }
  
  // Updates stop once 20 units of deltaB have passed and the whole text is shown.
  if(delayText > 20f && wordLength >= TalkText.Length) StopTalkText = true;
 }

}
