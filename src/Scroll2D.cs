/*
 * A draggable knob that slides along the segment between its start position and its bar's
 * position, and can write its place into an integer game variable. Init must be called first: it
 * records both end points and places the knob from that variable. Update then moves the knob with
 * the pointer while the button is held.
 */
using UnityEngine;

public class Scroll2D : MonoBehaviour {
 [HideInInspector]
 public Vector3 MinPos;
 [HideInInspector]
 public Vector3 MaxPos;
 
 float MaxDist;
 [HideInInspector]
 public Vector3 ScrollDirection;
 
 Bar2D MyBar;
 
 Vector3 dragOffset;
 bool isDrag;
 
 bool DelayForAndroidCorrection; //(delay for "click HP at game start" correction) at Android click HP work wrong when touch screen

public void Init (Bar2D _bar) {
 MyBar = _bar;
 MaxPos = transform.localPosition;
 // Takes z from MaxPos, so the track lies at the knob's own depth.
 MinPos = new Vector3(MyBar.trans.localPosition.x,MyBar.trans.localPosition.y,MaxPos.z);
 
 MaxDist = Vector3.Distance(MinPos, MaxPos);
 
 ScrollDirection = MaxPos - MinPos;
 
 AwakePosition();
}

public void PositionWork (float _f) {
 transform.localPosition = Vector3.Lerp(MinPos, MaxPos, _f);
}

void Update () {
 DragWork();
}

void OnMouseOver(){
 
 if(DelayForAndroidCorrection){
  DelayForAndroidCorrection = false;
   dragOffset = CameraView.MousePos - transform.position;
   dragOffset.z = 0;
   isDrag = true;
 }
 
 // Dragging starts on the OnMouseOver call after the press, not on the press frame itself.
 if(Input.GetMouseButtonDown(0)) DelayForAndroidCorrection = true;
   
 
}

//-------------------
void DragWork () {
 if(!isDrag) return;
 if(!Input.GetMouseButton(0)) isDrag = false;
 else { isDrag = true;

  Vector3 dragPos = CameraView.MousePos - dragOffset;
  
  if(Vector2.Distance(dragPos,transform.position) < 0.01f) return;
  transform.position = dragPos; 
  // Projects the pointer onto the track line, then Clamp keeps it within the segment's bounding
  // box.
  transform.localPosition = GetNearPointToLine(transform.localPosition, MinPos, MaxPos);
 
  transform.localPosition = Clamp(transform.localPosition);
 
  
  //work in different Games Variables several Bars
  if(MyBar.GameVariable != string.Empty){
   // At MaxPos the value is MaxVariable; with MaxVariable 10 and the knob 30% of the way from
   // MaxPos, the value is 10 - 3 = 7, and the cast truncates.
   int _int = MyBar.MaxVariable - (int)(Vector3.Distance(transform.localPosition, MaxPos) / MaxDist * MyBar.MaxVariable);
   Game.I[MyBar.GameVariable] = _int;
  }
 }
}



  Vector3 GetNearPointToLine (Vector3 _p, Vector3 _a, Vector3 _b) {
   return _a + Vector3.Project((_p - _a), (_b - _a));
  }


 public Vector3 Clamp (Vector3 _v3){ 
  _v3.x = Mathf.Clamp(_v3.x, MinPos.x, MaxPos.x); 
  _v3.y = Mathf.Clamp(_v3.y, MinPos.y, MaxPos.y); 
  _v3.z = Mathf.Clamp(_v3.z, MinPos.z, MaxPos.z); 
  return _v3;
 }


public void AwakePosition () {
 
  //Awake position with different Games Variables several Bars
  if(MyBar.GameVariable != string.Empty){
   // Reverses the drag formula: value/MaxVariable is the fraction measured from MinPos, so a value
   // of 7 of 10 puts the knob 70% along. The 1f makes the division a float division.
   float _fl = 1f * Game.I[MyBar.GameVariable] / MyBar.MaxVariable;
   
   Vector3 _V = ScrollDirection * _fl;
   transform.localPosition = MinPos + _V;
  }
}
}
