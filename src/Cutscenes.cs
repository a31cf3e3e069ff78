/*
 * Plays scripted menus in order, driven by Game.I["Cutscene"] and checked every LateUpdate but
 * only while no menu is open. Each step moves the counter forward and opens its menu. Step 4 waits
 * for Quest to reach 150, step 5 waits for CE_GAME, and step 9 waits for Quest to reach 200.
 */
using UnityEngine;

public class Cutscenes : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void LateUpdate () {
		CutsceneInit();
	}

	void CutsceneInit () {
		// Waiting for an empty menu stack makes each cutscene wait until the previous menu has
		// closed.
		if (Game.Menus.Count > 0) {
			return;
		}

		switch (Game.I["Cutscene"]) {
			case -8:
				Game.I["Cutscene"] = 9;
				Game.it.OpenMenu("OpenCEMessage", null, string.Empty, true);
				break;
			case 0:
				Game.I["Cutscene"]++;
				Game.it.OpenMenu("Cut1", null, string.Empty, true);
				break;
			case 1:
				Game.I["Cutscene"]++;
				Game.it.OpenMenu("Cut2", null, string.Empty, true);
				break;
			case 2:
				Game.I["Cutscene"]++;
				Game.it.OpenMenu("Cut3", null, string.Empty, true);
				break;
			case 3:
				Game.I["Cutscene"]++;
				Game.it.OpenMenu("CustomizeMenu", null, string.Empty, true);
				break;
			case 4:
				if (Game.I["Quest"] >= 150) {
					Game.I["Cutscene"]++;
					Game.it.OpenMenu("CutEnd", null, string.Empty, true);
				}
				break;
			case 5:
				if (Game.it.CE_GAME == true) {
					Game.I["Cutscene"]++;
					Game.it.OpenMenu("CutCE1", null, string.Empty, true);
				}
				break;
			case 6:
				Game.I["Cutscene"]++;
				Game.it.OpenMenu("CutCE2", null, string.Empty, true);
				break;
			case 7:
				Game.I["Cutscene"]++;
				Game.it.OpenMenu("CutCE3", null, string.Empty, true);
				break;
			case 8:
				// Going through -8 shows OpenCEMessage after CutCE4 closes, then lands on 9.
				Game.I["Cutscene"] = -8;
				Game.it.OpenMenu("CutCE4", null, string.Empty, true);
				break;
			case 9:
				if (Game.I["Quest"] >= 200) {
					// After CutEndCE the counter reaches 10, which matches no case, so no further
					// menus open.
					Game.I["Cutscene"]++;
					Game.it.OpenMenu("CutEndCE", null, string.Empty, true);
				}
				break;
		}
	}
}
