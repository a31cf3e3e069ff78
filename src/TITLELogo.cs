/*
 * On wake, loads NewLogo.png from the streaming assets folder, if it exists, and shows it as this
 * object's renderer texture.
 */
using System.IO;
using UnityEngine;

public class TITLELogo : MonoBehaviour
{
	private Texture2D MyTexture;
	private Renderer rend;

	private void Awake()
	{
		OtherTextureLogo();
	}

	private void OtherTextureLogo()
	{
		string path = Path.Combine(Application.streamingAssetsPath, "NewLogo.png");
		if (File.Exists(path))
		{
			byte[] data = File.ReadAllBytes(path);
			// The 2x2 size is a placeholder, since LoadImage resizes the texture to the image.
			MyTexture = new Texture2D(2, 2);
			MyTexture.LoadImage(data);
			rend = GetComponent<Renderer>();
			rend.material.mainTexture = MyTexture;
		}
	}
}
