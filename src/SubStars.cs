/*
 * Lights up to three star sprites for the level in its button's slot, using the star flags from
 * HeroFX.it.GetStars.
 */
using UnityEngine;

public class SubStars : MonoBehaviour {
public SpriteRenderer Star1;
public SpriteRenderer Star2;
public SpriteRenderer Star3;

void Start () {
 Button bt = GetComponent<Button>();
 int _n = bt.MASTER.LevelNum[bt.SlotNum];
 Vector3Int _v = HeroFX.it.GetStars(_n);
 
 if(_v.x > 0) Star1.color = new Color(1,1,1,1);
 if(_v.y > 0) Star2.color = new Color(1,1,1,1);
 if(_v.z > 0) Star3.color = new Color(1,1,1,1);
 
}

}
