// The start: does the Unity player's part. It builds the boot objects a scene would hold, the logo
// scene's LogoRead, and runs the frame loop until the game quits or the TITLE scene has loaded.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	/// <summary>
	/// The exit code is 0 only when the TITLE scene has loaded; running out of frames or quitting
	/// gives 1.
	/// </summary>
	public static int Main()
	{
		// The boot objects come first, so they exist before the logo is made.
		Boot.Build();
		var logo = new GameObject("Logo");
		var logoRead = logo.AddComponent<LogoRead>();
		// The renderer is wired by hand, as a scene would do; the loop reads its material's alpha
		// to tell when the logo is fully shown.
		logoRead.rend = logo.AddComponent<MeshRenderer>();

		string loaded = null;
		// Keeps the name of the latest scene loaded, which ends the loop once it is TITLE.
		SceneManager.sceneLoaded += (scene, mode) => { loaded = scene.name; Console.WriteLine("Scene loaded: " + scene.name); };
		float shown = -1;
		// Capped at 50 * 60 = 3000 frames, each advanced by 0.02, so 60 in all.
		for (int frame = 0; frame < 50 * 60 && loaded != "TITLE" && !Application.quitting; frame++)
		{
			Player.Frame(0.02f);
			// The logoRead test drops out once the component is gone. Alpha must reach exactly 1,
			// and shown < 0 lets the message print only once.
			if (logoRead && logoRead.rend.material.color.a == 1 && shown < 0)
			{
				shown = Time.time;
				Console.WriteLine("Logo shown: " + logoRead.logo.Length + " logo(s)");
			}
		}
		return loaded == "TITLE" ? 0 : 1;
	}
}

// The boot objects: main camera, HUD camera with its faders, and the persistent [Game] with its parts.
public static class Boot
{
	public static GameObject Child(GameObject parent, string name)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	public static void Build(bool ceGame = false)
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraView>();
		UnityEngine.Object.DontDestroyOnLoad(cam);

		var hud = new GameObject("HUDCamera");
		hud.transform.position = new Vector3(0, 0, -10);
		Child(hud, "Fader").AddComponent<SpriteRenderer>();
		Child(hud, "Fader2").AddComponent<SpriteRenderer>();
		hud.AddComponent<Camera>().depth = 1;
		hud.AddComponent<HUDCam>();

		var game = new GameObject("[Game]");
		game.AddComponent<AudioSource>();
		game.AddComponent<Lib>();
		game.AddComponent<AwardWork>();
		// 32 key names: the 26 letters plus six named keys.
		game.AddComponent<Key>().AllKeys = "abcdefghijklmnopqrstuvwxyz".Select(c => c.ToString()).Concat(new[] { "up", "down", "left", "right", "space", "return" }).ToArray();
		game.AddComponent<Lang>();
		var data = Child(game, "[Data]").AddComponent<Data>();
		data.hero = Child(data.gameObject, "Hero").AddComponent<NPC>();
		data.hero.custom = new string[5];
		data.hero.color = new[] { new IdColor { id = "Skin", color = Color.white }, new IdColor { id = "Hair", color = Color.white } };
		data.container = new[] { "Hair", "Head", "Body", "Legs", "Foots" }.Select(n => Child(data.gameObject, n).AddComponent<Container>()).ToArray();
		var message = Child(game, "Message");
		Child(message, "Text").AddComponent<TextMeshPro>();
		message.AddComponent<Message>();
		var tips = Child(game, "Tips");
		Child(tips, "Text").AddComponent<TextMeshPro>();
		tips.AddComponent<Tips>();
		// Game is added last because its Awake reads Lib, AwardWork and Data.it's containers and
		// hero for its new-game snapshot.
		game.AddComponent<Game>().CE_GAME = ceGame;
	}
}
