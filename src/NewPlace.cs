/*
 * Marks a scene object as "new" until the player presses it. At play start it shows a localized
 * "New" label unless its ID already appears in the saved Game.S["New"] string. PressIt appends the
 * ID to that string and removes the label. In the editor, ticking UPDATE gives each NewPlace in
 * the scene without a unique ID a free one-character ID taken from Dic, and ticking RESET clears
 * all IDs.
 */
using UnityEngine;

using TMPro;

[ExecuteInEditMode]
public class NewPlace : MonoBehaviour {
public string ID = string.Empty;
bool isNEW;
[HideInInspector]
public string Dic = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ!?";
public string INFO = string.Empty;
public bool UPDATE;
public bool RESET;

GameObject TextObj;

void Start () {
 if(Application.isPlaying){
  isNEW = true;
  CheckNEW();
  if(isNEW){
   TextObj = Instantiate(Resources.Load("(Text2)")) as GameObject;
   TextObj.transform.parent = transform;
   TextObj.transform.localPosition = new Vector3(0,-0.15f,-0.1f);
   TextObj.transform.localScale *= 0.75f;
   TMP_Text tns = TextObj.GetComponent<TMP_Text>();
   tns.text = Lang.T("New");
  }
 }
}

void Update (){
 if(Application.isPlaying) return;

 UpdateInEditor();
 ResetInEditor();
}

void UpdateInEditor(){
 // The inspector checkbox acts as a button: it is cleared at once, so the work runs only once per
 // tick.
 if(!UPDATE) return; UPDATE = false;
 NewPlace[] nps = FindObjectsOfType(typeof(NewPlace)) as NewPlace[];
 string allIDs = string.Empty;
 foreach (NewPlace np in nps){
  if(np.ID != string.Empty && np.ID != null){
   // IDs are joined into one string, so a repeat is found by substring search; a later duplicate
   // loses its ID and is given a new one below.
   if((allIDs.IndexOf(np.ID) > -1)){
    print("DOUBLE ID: "+np.ID);
    np.ID = string.Empty;
   }else{
    allIDs+=np.ID;
   }
  }
 }
 
 string dic2 = Dic;
 print("TEST!");
 for(int i = 0; i < allIDs.Length; i++){
  print(">>> "+i+" "+dic2.IndexOf(allIDs[i])+" "+allIDs[i]);
  // Removes each used character from the pool, leaving only free ones; for example, used "0a"
  // leaves a pool starting "123456789bc".
  dic2 = dic2.Replace((string.Empty+allIDs[i]),string.Empty);
 }
 print("_dic2: "+dic2);
 
 foreach (NewPlace np in nps){
  if(np.ID == string.Empty || np.ID == null){
   // Free characters are handed out in pool order.
   np.ID = dic2.Substring(0,1); dic2 = dic2.Substring(1);
   print("WORK _DIC2: "+dic2);
  }
 }
 
}

void ResetInEditor(){
 if(!RESET) return; RESET = false;
 NewPlace[] nps = FindObjectsOfType(typeof(NewPlace)) as NewPlace[];
 foreach (NewPlace np in nps){
  np.ID = string.Empty;
 }
}

public void PressIt () {
 if(ID == string.Empty || ID == null){ isNEW = false; return; }
 // Seen IDs are kept as one joined string; appending this ID keeps the place old on later runs.
 if(Game.S["New"].IndexOf(ID) <= -1){
  Game.S["New"] += ID;
  MakeOld();
 }
}

void CheckNEW () {
 if(!isNEW) return;
 
 if(ID == string.Empty || ID == null){ isNEW = false; return; }
 if(Game.S["New"].IndexOf(ID) > -1){
  MakeOld();
 }
}

void MakeOld () {
 isNEW = false;
 if(TextObj) Destroy(TextObj);
}

void OnMouseOver () {
 if(INFO != string.Empty) Tips.it.Show(INFO, 0.25f);
}
}
