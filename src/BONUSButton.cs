/*
 * Turns its own GameObject off in Awake unless Game.it.CE_GAME is true. When the game is active
 * and isLogoCE is set, it loads CE/LogoCE.png from streaming assets and shows it on this object's
 * Renderer.
 */
using UnityEngine;
using System.IO;

public class BONUSButton : MonoBehaviour {

	public bool isLogoCE;

	Texture2D MyTexture;
	Renderer rend;

	void Awake () {
		if (Game.it.CE_GAME == false) {
			gameObject.SetActive(false);
			return;
		}

		if (isLogoCE == true) {
			GetTextureLogo();
		}
	}

	public void PressIt () {
		if (Game.it.CE_GAME == true) {
		}
	}

	void GetTextureLogo () {
		string filePath = Path.Combine(Application.streamingAssetsPath, "CE/LogoCE.png");
		
        if (File.Exists(filePath)) {
            byte[] fileData = File.ReadAllBytes(filePath);
            // The 2x2 size is only a starting value; Texture2D.LoadImage resizes the texture to
            // the PNG's real dimensions.
            MyTexture = new Texture2D(2, 2);
            MyTexture.LoadImage(fileData);
        
            rend = GetComponent<Renderer>();
        	rend.material.mainTexture = MyTexture;
        }
	}
}
