/*
 * Adds the award objects to a MenuList, which lays them out as a menu. When the list's Mode is
 * "award", GetArray first adjusts the list's layout through Options. It then fills the shared
 * MenuList.LastArray with award names and ML.MenuObject with the award objects themselves.
 */
using UnityEngine;

public class AwardsMenu : MonoBehaviour {

	public GameObject[] awards;
	public int ForceSizeX;
	public Vector3 Offset;
	public static AwardsMenu it;

	// Use this for initialization
	void Start () {
		// The static instance is set in Start, so it is only valid after this component has
		// started.
		it = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void GetArray (MenuList ML) {
		if (ML.Mode=="award") {
			Options(ML);

			int T = Game.Award.Awards.Length;
			// All three arrays are sized to the award count, so index n in LastArray and
			// MenuObject refers to the same award.
			MenuList.LastArray = new string[T];
			MenuList.LastNames = new string[T];
			ML.MenuObject = new GameObject[T];

			for (int n=0; n<MenuList.LastArray.Length; n++) {
				MenuList.LastArray[n] = Game.Award.Awards[n].name;
				ML.MenuObject[n] = Game.Award.Awards[n];
			}
		}
	}

	void Options(MenuList ML) {
		// The list width is fixed at 5 columns, and a non-zero Offset shifts the list's local
		// position once per GetArray call.
		ML.Size.x = 5;
		if (Offset != Vector3.zero) {
			Vector3 P = ML.transform.localPosition;
			P += Offset;
			ML.transform.localPosition = P;
		}
	}
}
