/*
 * A level-group icon whose visibility and menu follow the quest progress in Game.I[QuestName].
 * CheckInt runs every frame but acts only when that value changes. It shows the icon once progress
 * reaches LevelNum - 1, moves it far away otherwise, and swaps in a completed sprite once progress
 * covers all its levels. GetArray fills a MenuList with one entry per unlocked level of this
 * group.
 */
using UnityEngine;

public class SubLevels : MonoBehaviour {
public string QuestName = "Quest";
public int LevelNum;
Vector3 initPos;
public GameObject[] levels;
[HideInInspector]
public bool isOn;
int oldInt = -111;

public bool isLastSlotBoss;

[HideInInspector]
public float HighestLevelPoint;
bool changeIconOnce;

void Start () {
 initPos = transform.position;
 HighestLevelPoint = transform.position.y;
 CheckInt();
}

void Update () {
 CheckInt();
}

public void GetArray (MenuList ML) {
 if(ML.Mode == "levels"){
  Game.LastLevelIcon = gameObject;
 
  // Sets the number of unlocked entries: with LevelNum 5 and progress 6, 6 - 5 + 2 = 3 entries
  // (levels 5, 6 and 7), clamped between 1 and levels.Length.
  int _nums = Mathf.Clamp(Game.I[QuestName] - LevelNum + 2,1,levels.Length);
  MenuList.LastArray = new string[_nums];
  MenuList.LastNames = new string[_nums];
  ML.MenuObjs = new GameObject[_nums];
  ML.QuestName = QuestName;
  
  ML.LevelNum = new int[_nums];
  ML.Options = new string[_nums];
  
  bool _ok = false;
  
  for(int i = 0; i < MenuList.LastArray.Length; i++){
   if(i == levels.Length - 1) ML.Options[i] = "LastOptions";
   
   // The entry equal to the current progress is the next playable level and gets the okay icon.
   if(i + LevelNum - 1 == Game.I[QuestName]){
    if(isLastSlotBoss && i == levels.Length-1) MenuList.LastArray[i] = "hudOkayBoss";
    else MenuList.LastArray[i] = "hudOkay";
   _ok = true;
   
   }else{
    if(isLastSlotBoss && i == levels.Length-1) MenuList.LastArray[i] = "hudNoBoss";
    else MenuList.LastArray[i] = "hudNo";
   }
   
   if(isLastSlotBoss && i == levels.Length-1){
    MenuList.LastNames[i] = Lang.T("Boss") + "\n(" + Lang.T("Level") + " " + (i+LevelNum) + ")";
   }else{
    MenuList.LastNames[i] = Lang.T("Level") + " " + (i+LevelNum);
   }
   ML.MenuObjs[i] = levels[i];
   ML.LevelNum[i] = i + LevelNum;
  }
  print("******* ML: "+ML.gameObject.name);
  
  Transform _t = ML.transform.parent.Find("Play/Direction");
  // When this group holds the current level, the "Play/Direction" object next to the menu is
  // hidden.
  if(_ok) _t.gameObject.SetActive(false);
  
  print(">>>>>>>>>> GET ARRAY!");
 }
}

void CheckInt () {
 if(Game.I[QuestName] != oldInt){
  oldInt = Game.I[QuestName];
  
 if(oldInt < LevelNum - 1){
  isOn = false;
 // Hides the icon by moving it far away instead of deactivating it, so Update keeps checking
 // progress.
 transform.position = initPos + new Vector3(-2000,-2000,-2000);
 }else{
  isOn = true;
 transform.position = initPos;
 }
 
 if(!changeIconOnce){
  // All levels are done once progress reaches LevelNum + levels.Length - 1; the flag limits the
  // sprite swap to one time.
  if(oldInt >= LevelNum + levels.Length - 1){
   changeIconOnce = true;
   Button bt = GetComponent<Button>();
   if(bt){
    bt.OnPressSprite = bt.OnChoosedSprite;
    bt.OnChoosedSprite = bt.oldSprite;
    bt.oldSprite = Lib.SPRITE("OkayIcon2");
   }
  
   SpriteRenderer spr = GetComponent<SpriteRenderer>();
   if(spr){
    spr.sprite = Lib.SPRITE("OkayIcon2");
   }
  }
 }
 
 }
}
}
