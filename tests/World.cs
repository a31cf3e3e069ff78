// The Unity player's part for the tests: a fresh game, frames, mouse clicks, and the prefabs a scene would hold.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a fresh game for each test, drives it frame by frame with simulated mouse and key input,
/// and assembles in code the prefabs a scene would hold for levels, blocks and the hero. Start
/// clears the player and the static game state and points persistentDataPath at a new folder before
/// Boot.Build. The Click, Drag and Key helpers run a frame after each press, move and release, so
/// every input state is seen by at least one Player.Frame. Part finds or creates child objects
/// along a slash path, and Levels uses it to fill the fields that Match3, Curtains, FlyStar and
/// HeroFX read. The assembly attribute turns off parallel tests because all of this state is
/// static.
/// </summary>
public static class World
{
	/// <summary>
	/// ceGame goes straight to Boot.Build; with load false, Game.it.LOAD is not called, so a test
	/// can change things before loading.
	/// </summary>
	public static void Start(bool ceGame = false, bool load = true)
	{
		Player.Clear();
		// A new GUID-named folder under the temp path on every call keeps data written by one test
		// apart from the next.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Game.I.Clear();
		Game.S.Clear();
		Game.Menus.Clear();
		Game.Answer = Game.Choices = string.Empty;
		Game.SaveSlot = 0;
		Game.CharName = string.Empty;
		Game.toLastLevelIcon = global::Key.JamAxis = false;
		CameraView.Quake(0, 0);
		Boot.Build(ceGame);
		if (load) Game.it.LOAD();
	}

	public static void Frames(int n = 1)
	{
		// Each step is a fixed 0.02 seconds, so Frames(3) advances 0.06 seconds of game time.
		for (int i = 0; i < n; i++) Player.Frame(0.02f);
	}

	public static void MouseTo(Vector3 world) { Input.mousePosition = Camera.main.WorldToScreenPoint(world); }

	public static void Click(GameObject g) => Click(g.transform.position);
	/// <summary>
	/// Press and release land in separate frames, so code that checks for a held button and code
	/// that checks for a release each get a frame.
	/// </summary>
	public static void Click(Vector3 world)
	{
		MouseTo(world);
		Input.Press("mouse 0");
		Frames();
		Input.Release("mouse 0");
		Frames();
	}

	// Press on one place, move there with the button held, release.
	public static void Drag(Vector3 from, Vector3 to)
	{
		MouseTo(from);
		Input.Press("mouse 0");
		Frames();
		MouseTo(to);
		// This frame, with the pointer moved while the button is still held, is where the drag is
		// seen.
		Frames();
		Input.Release("mouse 0");
		Frames();
	}

	public static void Key(string key)
	{
		Input.Press(key);
		Frames();
		Input.Release(key);
		Frames();
	}

	// A prefab: an object outside the running scene, with child objects named by path ("Menu/Frame/Text").
	public static GameObject Prefab(string name, params Type[] components)
	{
		var g = GameObject.Prefab(name);
		foreach (var t in components) g.AddComponent(t);
		return g;
	}

	public static GameObject Part(GameObject prefab, string path, params Type[] components)
	{
		GameObject g = prefab;
		// For "Curtains/A", an existing "Curtains" child is reused and only "A" is created beneath
		// it. Components go only on the last object, and calling Part again with the same types
		// adds them again.
		foreach (string part in path.Split('/'))
		{
			Transform t = g.transform.Find(part);
			g = t ? t.gameObject : GameObject.Prefab(part, g);
		}
		foreach (var t in components) g.AddComponent(t);
		return g;
	}

	// A button as the menus' prefabs hold it: sprite, collider, a "Text" child.
	public static GameObject ButtonPrefab(string name, params Type[] components)
	{
		var g = Prefab(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
		Part(g, "Text", typeof(TextMeshPro));
		g.AddComponent<Button>();
		foreach (var t in components) g.AddComponent(t);
		return g;
	}

	public static T Text<T>(GameObject g, string path = "Text") where T : Component => g.transform.Find(path).GetComponent<T>();
}

public static class Levels
{
	/// <summary>
	/// By default the block has chance 100 and hp 1.
	/// </summary>
	public static GameObject BlockPrefab(string name, float chance = 100, int hp = 1)
	{
		var b = World.Prefab(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Block));
		b.GetComponent<Block>().Chance = chance;
		b.GetComponent<Block>().HP = hp;
		return b;
	}

	// A level prefab as the game's levels hold it: the board, its goals and its curtains.
	public static GameObject Level(int sizeX, int sizeY, GameObject[] blocks, params (string id, int num)[] tasks)
	{
		// This registers the cursor prefab again on every Level call.
		Resources.Add("(Cursor)", World.Prefab("(Cursor)", typeof(SpriteRenderer)));
		var level = World.Prefab("Level", typeof(Match3));
		var m = level.GetComponent<Match3>();
		m.Size = new Vector2Int(sizeX, sizeY);
		m.Blocks = blocks;
		// Each (id, num) tuple becomes an IdNum goal.
		m.Tasks = tasks.Select(t => new IdNum { id = t.id, num = t.num }).ToArray();
		var curt = World.Part(level, "Curtains", typeof(Animator), typeof(SpriteRenderer), typeof(Curtains)).GetComponent<Curtains>();
		curt.CurtA = World.Part(level, "Curtains/A", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		curt.CurtB = World.Part(level, "Curtains/B", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		curt.rend = curt.GetComponent<SpriteRenderer>();
		// Only the names are set here: "win", "lose" and "tired".
		curt.sprites = new[] { "win", "lose", "tired" }.Select(n => new Sprite { name = n }).ToArray();
		m.Star1 = Star(level, "Star1");
		m.Star2 = Star(level, "Star2");
		m.Star4 = Star(level, "Star4");
		return level;
	}

	public static FlyStar Star(GameObject level, string name)
	{
		var star = World.Part(level, name, typeof(SpriteRenderer), typeof(FlyStar)).GetComponent<FlyStar>();
		World.Part(star.gameObject, "Text", typeof(TextMeshPro));
		star.MaxTouch = 5;
		return star;
	}

	// The hero of the map: body, health and energy bars, alarms and the +/- indicators.
	public static HeroFX Hero(GameObject prefab = null, string globalData = "")
	{
		var hero = prefab ?? World.Prefab("Hero");
		hero.AddComponent<Animator>();
		World.Part(hero, "Body").transform.localPosition = new Vector3(-6, -2, 0);
		var fx = hero.AddComponent<HeroFX>();
		fx.GlobalData = globalData;
		fx.HPAlarm = World.Part(hero, "HPAlarm");
		fx.EnAlarm = World.Part(hero, "EnAlarm");
		fx.HPPlus = World.Part(hero, "HPPlus");
		fx.HPPlusText = World.Part(hero, "HPPlus/Text", typeof(TextMeshPro)).GetComponent<TMP_Text>();
		fx.EnPlus = World.Part(hero, "EnPlus");
		fx.EnPlusText = World.Part(hero, "EnPlus/Text", typeof(TextMeshPro)).GetComponent<TMP_Text>();
		fx.HPBar = World.Part(hero, "HPBar", typeof(Bar2D)).GetComponent<Bar2D>();
		fx.EnBar = World.Part(hero, "EnBar", typeof(Bar2D)).GetComponent<Bar2D>();
		return Object.Instantiate(hero).GetComponent<HeroFX>();
	}

	public static Match3 Play(GameObject level, int frames = 80)
	{
		Game.it.CreateHelper(level, 5);
		// With the default of 80 frames, this runs 1.6 seconds of game time before the board is
		// returned.
		World.Frames(frames);
		return Match3.it;
	}

	// Puts a block of that prefab at (x, y) through the board's own CreateTile.
	public static Block Put(GameObject prefab, int x, int y)
	{
		// Any tile already at (x, y) is destroyed right away. Blocks is then swapped for a
		// one-prefab array, so CreateTile can only choose this prefab, and the original array is
		// put back afterwards.
		if (Match3.Map[x, y]) Object.DestroyImmediate(Match3.Map[x, y].gameObject);
		Match3.Map[x, y] = null;
		var blocks = Match3.it.Blocks;
		Match3.it.Blocks = new[] { prefab };
		Match3.it.CreateTile(x, y);
		Match3.it.Blocks = blocks;
		return Match3.Map[x, y];
	}
}
