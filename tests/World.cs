// The Unity player's part for the tests: a fresh game, frames, mouse clicks, and the prefabs a scene would hold.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	public static void Start(bool ceGame = false)
	{
		Player.Clear();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Game.I.Clear();
		Game.S.Clear();
		Game.Menus.Clear();
		Game.Answer = Game.Choices = string.Empty;
		Game.SaveSlot = 0;
		Game.CharName = string.Empty;
		Boot.Build(ceGame);
		Game.it.LOAD();
	}

	public static void Frames(int n = 1)
	{
		for (int i = 0; i < n; i++) Player.Frame(0.02f);
	}

	static Camera CameraOf(Vector3 p) => Mathf.Abs(p.y - HUDCam.it.transform.position.y) < 100 ? HUDCam.cam : Camera.main;

	public static void MouseTo(Vector3 world) { Input.mousePosition = CameraOf(world).WorldToScreenPoint(world); }

	public static void Click(GameObject g) => Click(g.transform.position);
	public static void Click(Vector3 world)
	{
		MouseTo(world);
		Input.Press("mouse 0");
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

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		foreach (var t in components) g.AddComponent(t);
		return g;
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
