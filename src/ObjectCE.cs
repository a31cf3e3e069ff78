/*
 * Keeps its object only when Game.it.CE_GAME is set, or when it is unset if isInvert is on.
 */
using UnityEngine;

public class ObjectCE : MonoBehaviour {
 public bool isInvert;
 
 void Awake () {
  if(!isInvert){
   if(!Game.it.CE_GAME){
    Destroy(gameObject);
   }
  }else{
   if(Game.it.CE_GAME) Destroy(gameObject);
  }
 }
}
