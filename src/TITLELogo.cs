using System.IO;
using UnityEngine;

public class TITLELogo : MonoBehaviour
{
	private Texture2D MyTexture;
	private Renderer rend;

	private void Awake()
	{
		this.OtherTextureLogo();
	}

	private void OtherTextureLogo()
	{
		string path = Path.Combine(Application.streamingAssetsPath, "NewLogo.png");
		if (File.Exists(path))
		{
			byte[] data = File.ReadAllBytes(path);
			this.MyTexture = new Texture2D(2, 2);
			this.MyTexture.LoadImage(data);
			this.rend = base.GetComponent<Renderer>();
			this.rend.material.mainTexture = this.MyTexture;
		}
	}
}
