// Stand-in for the Unity engine: the player loop, time, input, cameras, 2D hit tests and scenes, run headless.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// What the Unity player does each frame; the start program and the tests drive it.
	public static class Player
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static float fixedTime;
		static GameObject mouseDownOn;

		internal static MethodInfo FindMethod(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			for (Type x = t; x != null && m == null; x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(i => i.Name == name && i.GetParameters().Length <= 1);
			return methods[(t, name)] = m;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return;
			try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { null }); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		static IEnumerable<MonoBehaviour> Live() =>
			objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();

		// Start runs for every new script before any of them is updated, as in Unity.
		static void Each(string message)
		{
			foreach (var mb in Live())
				if (!mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
			foreach (var mb in Live())
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, message);
		}

		// One frame of dt seconds: FixedUpdate steps, mouse messages, Update, LateUpdate, then the destroyed objects go.
		public static void Frame(float dt = 0.02f)
		{
			Time.Advance(dt);
			fixedTime += dt;
			float frameDelta = Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
			}
			Time.deltaTime = frameDelta;
			MouseMessages();
			Each("Update");
			Each("LateUpdate");
			foreach (var d in doomed.ToList())
				if (d.time <= Time.time) { doomed.Remove(d); DestroyNow(d.obj); }
			SceneManager.LoadPending();
			Input.EndFrame();
		}

		static void Send(GameObject g, string message)
		{
			if (!g) return;
			foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
				if (mb.enabled && !mb.destroyed) Call(mb, message);
		}

		static void MouseMessages()
		{
			GameObject over = null;
			foreach (var cam in Camera.all.Where(c => c.enabled && c.gameObject.inScene && c.gameObject.activeInHierarchy).OrderByDescending(c => c.depth))
			{
				Collider2D hit = OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
				if (hit) { over = hit.gameObject; break; }
			}
			if (over) Send(over, "OnMouseOver");
			if (Input.GetMouseButtonDown(0) && over) { mouseDownOn = over; Send(over, "OnMouseDown"); }
			if (Input.GetMouseButtonUp(0) && mouseDownOn)
			{
				GameObject down = mouseDownOn;
				mouseDownOn = null;
				Send(down, "OnMouseUp");
				if (down == over) Send(down, "OnMouseUpAsButton");
			}
		}

		internal static Collider2D OverlapPoint(Vector2 p) =>
			objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>()
				.Where(c => c.enabled && !c.destroyed && c.Contains(p))
				.OrderByDescending(c => c.gameObject.layer == UILayer).ThenBy(c => c.transform.position.z).FirstOrDefault();
		// The HUD camera draws the UI layer over the world, so its colliders are hit first.
		const int UILayer = 5;

		// Ends the running game: every object goes, kept ones too, as when the player quits.
		public static void Clear()
		{
			foreach (var g in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(g);
			doomed.Clear();
			mouseDownOn = null;
			Input.Reset();
			Application.quitting = false;
			Time.Reset();
			fixedTime = 0;
		}

		internal static void Destroy(Object obj, float time) { doomed.Add((obj, time)); }

		// OnDestroy runs while the objects are still alive, then they go.
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				var all = g.transform.Hierarchy().Reverse().ToList();
				foreach (var c in all.SelectMany(x => x.components).ToList()) NotifyDestroy(c);
				foreach (var x in all)
				{
					foreach (var c in x.components) c.destroyed = true;
					x.destroyed = true;
					objects.Remove(x);
				}
				g.transform.parentT?.children.Remove(g.transform);
			}
			else if (obj is Component c) { NotifyDestroy(c); c.destroyed = true; c.gameObject.components.Remove(c); }
		}

		static void NotifyDestroy(Component c)
		{
			if (c.destroyed || !(c is MonoBehaviour mb) || !mb.awake) return;
			mb.awake = false;
			Call(mb, "OnDestroy");
		}

		internal static void UnloadScene()
		{
			foreach (var g in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) DestroyNow(g);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// There is no timeScale here, so unscaled time always equals time.
		/// </summary>
		public static float unscaledTime => time;
		public static float unscaledDeltaTime { get; private set; } = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt) { time += dt; deltaTime = dt; unscaledDeltaTime = dt; frameCount++; }
		internal static void Reset() { time = 0; frameCount = 0; }
	}

	/// <summary>
	/// Members here are numbered in order; in Unity they are not (Escape is 27), so a key code cast
	/// to int gives other numbers.
	/// </summary>
	public enum KeyCode
	{
		None, Escape, Return, Space,
		Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
		Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
		Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14,
		Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; private set; } = string.Empty;

		static string Name(KeyCode k) => k switch
		{
			KeyCode.Escape => "escape", KeyCode.Return => "return", KeyCode.Space => "space",
			_ => "joystick button " + (k - KeyCode.Joystick1Button0)
		};

		// What the player's part feeds: keys by Unity's names ("z", "left", "escape", "mouse 0"), typed text, axes.
		public static void Press(string key) { held.Add(key); down.Add(key); }
		public static void Release(string key) { if (held.Remove(key)) up.Add(key); }
		public static void Type(string text) { inputString += text; }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void EndFrame() { down.Clear(); up.Clear(); inputString = string.Empty; }
		internal static void Reset() { EndFrame(); held.Clear(); axes.Clear(); }

		public static bool GetKey(string name) => held.Contains(name);
		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyUp(string name) => up.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
		public static bool GetMouseButton(int button) => held.Contains("mouse " + button);
		public static bool GetMouseButtonDown(int button) => down.Contains("mouse " + button);
		public static bool GetMouseButtonUp(int button) => up.Contains("mouse " + button);
		public static bool anyKeyDown => down.Count > 0;
		/// <summary>
		/// Axes give the value last set, with no smoothing, where Unity eases keyboard axes toward
		/// their target.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
		/// <summary>
		/// Only the sign is kept, so an analog value of 0.4 gives 1, where Unity's raw axis passes
		/// analog input on unchanged.
		/// </summary>
		public static float GetAxisRaw(string name) => Math.Sign(GetAxis(name));
	}

	public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, Android }

	public static class Application
	{
		public static bool isPlaying => true;
		/// <summary>
		/// Always the Linux player here, where Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool quitting { get; internal set; }
		/// <summary>
		/// Quit only raises a flag and nothing stops, where Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { quitting = true; }
		public static string streamingAssetsPath { get; set; } = FindStreamingAssets();
		public static string persistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

		static string FindStreamingAssets()
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "StreamingAssets"))) return Path.Combine(d.FullName, "StreamingAssets");
			return Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed fields set by hand, where Unity's Screen reports the real window size.
		/// </summary>
		public static int width = 1920, height = 1080;
	}

	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public float orthographicSize = 5;
		public float depth;
		public Camera() { all.RemoveAll(c => c.destroyed); all.Add(this); }
		public static Camera main => all.FirstOrDefault(c => c.enabled && c.tag == "MainCamera" && c.gameObject.inScene && c.gameObject.activeInHierarchy);

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
		}

		/// <summary>
		/// Only an orthographic camera facing along z is modelled: the camera's rotation is not
		/// used.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool Contains(Vector2 p) => false;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;
		internal override bool Contains(Vector2 p)
		{
			// The box stays axis-aligned: the object's rotation is not applied to it, unlike
			// Unity's BoxCollider2D.
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(offset);
			return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		// A ray along z finds the collider under the point, as the game's drop test casts it.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) =>
			new RaycastHit2D { collider = Player.OverlapPoint(origin) };
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static Scene active;
		static string pending;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName) { pending = sceneName; }

		internal static void LoadPending()
		{
			if (pending == null) return;
			string name = pending;
			pending = null;
			Player.UnloadScene();
			// Only the name changes; the new scene brings no objects of its own, so it holds just
			// the kept ones.
			active = new Scene { name = name };
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}
	}
}
