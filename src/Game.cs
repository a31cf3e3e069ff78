/*
 * Keeps the persistent game state on one [Game] object: named int and string variables, a stack of
 * open menus, a level-loading state machine, an effects source and save slots. LoadLEVEL records a
 * level and sets state to fade. Update then steps through fade, load and unfade, calling HUDCam.it
 * for the fades when it exists and otherwise moving straight on. OpenMenu pushes menus and
 * CloseMenu pops them from the end, the newest being MENU. SAVE and LOAD handle every part under
 * keys that begin with S and the slot number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Game : MonoBehaviour
{
	public static Game it;
	/// <summary>
	/// SAVE writes both tables per slot, and LOAD clears and refills them.
	/// </summary>
	public static VarTable<int> I = new VarTable<int>(0);
	public static VarTable<string> S = new VarTable<string>(string.Empty);

	public static AwardWork Award;
	public static AudioSource Music;
	static AudioSource sfx;

	// The edition the build is: the build sets it on [Game].
	public bool CE_GAME;

	public static int SaveSlot;
	public static string CharName = string.Empty;

	public static List<GameObject> Menus = new List<GameObject>();
	public static GameObject MENU;
	public static string Answer = string.Empty;
	public static string Choices = string.Empty;

	public static GameObject TalkFace;
	public static string TalkFaceName;
	public static string TalkAnim;
	public static Vector3 TalkPos = new Vector3(-3.5f, 0, -1);
	public static float TalkScale = 1;

	public static string state = "game";
	static string level;
	static string levelText;
	static float loadTime;

	public static GameObject Last;
	public static GameObject Helper;
	public static GameObject LastHelper;

	public static bool NoCheckPlaySFX;
	static AudioClip lastClip;
	static int lastClipFrame = -1;

	public static bool toLastLevelIcon;
	public static GameObject LastLevelIcon;
	public static bool isBlocksNoClick;

	// What [Data] holds when the game starts: a new game begins with it.
	string[][] newItems;
	string[] newCustom;
	Color[] newColors;

	/// <summary>
	/// Counts frames at 50 per second: a 0.02 s frame gives 1 and a 0.04 s frame gives 2.
	/// </summary>
	public static float delta { get { return Time.deltaTime * 50f; } }
	/// <summary>
	/// Unscaled, so it keeps counting when the time scale is 0.
	/// </summary>
	public static float deltaB { get { return Time.unscaledDeltaTime * 50f; } }

	public static Vector3 MouseWorld
	{
		get
		{
			if (!Camera.main) return Vector3.zero;
			Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			return new Vector3(p.x, p.y, 0);
		}
	}

	void Awake()
	{
		// A later [Game] destroys itself, so only the first one stays across scene loads.
		if (it)
		{
			Destroy(gameObject);
			return;
		}
		it = this;
		gameObject.name = "[Game]";
		DontDestroyOnLoad(gameObject);

		// Index [0] needs Lib and AwardWork on this object or its children. The snapshot below
		// reads Data.it, so [Data] must be set up before this Awake runs.
		GetComponentsInChildren<Lib>()[0].Init();
		Award = GetComponentsInChildren<AwardWork>()[0];
		Award.Init();
		HeroFX.SetDefaultInit();
		// The arrays are copied, so later changes to the containers and hero leave the new-game
		// snapshot as it was. Colours are structs and are copied by value.
		newItems = System.Array.ConvertAll(Data.it.container, c => (string[])c.items.Clone());
		newCustom = (string[])Data.it.hero.custom.Clone();
		newColors = System.Array.ConvertAll(Data.it.hero.color, c => c.color);
		Music = GetComponent<AudioSource>();
		if (!Music) Music = gameObject.AddComponent<AudioSource>();
		// Effects get their own source, so PlaySFX's pitch changes leave the music source alone.
		sfx = gameObject.AddComponent<AudioSource>();
	}

	void Update()
	{
		// Menus destroyed elsewhere are dropped, and MENU becomes the newest one left.
		Menus.RemoveAll(m => !m);
		MENU = Menus.Count > 0 ? Menus[Menus.Count - 1] : null;

		switch (state)
		{
			case "fade":
				if (Time.time < loadTime) break;
				if (HUDCam.it) HUDCam.it.Fade();
				else state = "load";
				break;
			case "load":
				// All menus close before the new scene loads.
				CloseMenu(0);
				SceneManager.LoadScene(level);
				state = "unfade";
				if (!isEmpty(levelText)) Message.it.Run(levelText);
				break;
			case "unfade":
				if (HUDCam.it) HUDCam.it.Unfade();
				else state = "game";
				break;
		}
	}

	public static bool isEmpty(string txt)
	{
		return string.IsNullOrEmpty(txt);
	}

	public static int ToInt(string txt)
	{
		int n;
		if (int.TryParse(txt, out n)) return n;
		return 0;
	}

	public static int Sign(int n)
	{
		return System.Math.Sign(n);
	}

	public static void QuakeStart(int power, int time = 50)
	{
		CameraView.Quake(power, time);
	}

	//==== Menus
	public void OpenMenu(string name, string text = null, string answers = null, bool onHUD = true, GameObject parent = null)
	{
		GameObject prefab = Resources.Load(name) as GameObject;
		if (!prefab) prefab = Lib.OBJ(name);
		if (!prefab)
		{
			print("NO MENU: " + name);
			return;
		}

		GameObject menu = Instantiate(prefab);
		menu.name = name;
		Transform par = parent ? parent.transform : Camera.main ? Camera.main.transform : null;
		if (par)
		{
			menu.transform.parent = par;
			// With no parent given, each menu sits one unit lower in local z under the camera: the
			// first at 10, the second at 9.
			menu.transform.localPosition = parent ? Vector3.zero : new Vector3(0, 0, 10 - Menus.Count);
		}
		if (onHUD) ToHUDLayer(menu);
		Menus.Add(menu);
		MENU = menu;

		Talk talk = menu.GetComponent<Talk>();
		if (talk)
		{
			if (!isEmpty(text)) talk.SendText(text);
			if (!isEmpty(answers)) talk.SendAnswers(answers);
		}
	}

	public void CloseMenu(int n)
	{
		Menus.RemoveAll(m => !m);
		// An n of 0 or less closes all menus. A larger n is clamped: 5 with 3 open closes 3.
		int count = n <= 0 ? Menus.Count : Mathf.Clamp(n, 0, Menus.Count);
		for (int i = 0; i < count; i++)
		{
			GameObject menu = Menus[Menus.Count - 1];
			Menus.RemoveAt(Menus.Count - 1);
			Destroy(menu);
		}
		MENU = Menus.Count > 0 ? Menus[Menus.Count - 1] : null;
	}

	public void CreateFace(GameObject face, string anim)
	{
		TalkFace = face;
		TalkFaceName = face ? face.name : null;
		TalkAnim = anim;
	}

	public void ToHUDLayer(GameObject go)
	{
		// Layer 5 is Unity's built-in UI layer.
		SetLayer(go, 5);
	}

	static void SetLayer(GameObject go, int layer)
	{
		// The root counts among its own children here; inactive children are skipped.
		foreach (Transform t in go.GetComponentsInChildren<Transform>()) t.gameObject.layer = layer;
	}

	//==== Levels
	public void LoadLEVEL(string _level, string _text = "", float _delay = 0)
	{
		level = _level;
		levelText = _text;
		// The time is absolute: a delay of 2 at time 10 lets the fade begin at 12.
		loadTime = Time.time + _delay;
		state = "fade";
	}

	public void CreateHelper(GameObject prefab, int layer)
	{
		if (!prefab) return;
		if (Helper) Destroy(Helper);
		LastHelper = prefab;
		Helper = Instantiate(prefab);
		Helper.name = prefab.name;
		SetLayer(Helper, layer);
	}

	//==== Sounds, texts and parts
	public static void PlaySFX(AudioClip clip, float volume = 1, float pitch = 1, bool check = true)
	{
		if (!clip || !sfx) return;
		// The same clip asked for twice in one frame plays once, unless check is false or
		// NoCheckPlaySFX is set.
		if (check && !NoCheckPlaySFX && clip == lastClip && lastClipFrame == Time.frameCount) return;
		lastClip = clip;
		lastClipFrame = Time.frameCount;
		sfx.pitch = pitch;
		sfx.PlayOneShot(clip, volume);
	}

	public void CreateText(string text, Vector3 pos, Color color, float angle, float scale = 1)
	{
		GameObject go = new GameObject("(Text)");
		TextMeshPro tm = go.AddComponent<TextMeshPro>();
		tm.text = text;
		tm.color = color;
		Text2D t2 = go.AddComponent<Text2D>();
		t2.LifeTime = 75;
		t2.speed = new Vector2(0, 1);
		t2.speedColor = 1;
		go.transform.position = pos;
		go.transform.localEulerAngles = new Vector3(0, 0, angle);
		go.transform.localScale = Vector3.one * scale;
		Last = go;
	}

	public void Parts(GameObject prefab, float multiplier, Vector3 pos, Vector2 spray)
	{
		if (!prefab) return;
		Part part = prefab.GetComponent<Part>();
		PartsCount(prefab, part ? part.GetCount(multiplier) : 1, pos, spray);
	}

	public void PartsCount(GameObject prefab, int count, Vector3 pos, Vector2 spray)
	{
		if (!prefab) return;
		for (int i = 0; i < count; i++)
		{
			// Each copy lands up to spray.x and spray.y away from pos; a zero spray stacks them
			// all on pos.
			Vector3 p = pos + new Vector3(Random.Range(-spray.x, spray.x), Random.Range(-spray.y, spray.y), 0);
			Instantiate(prefab, p, Quaternion.identity);
		}
	}

	//==== Saving
	public void SAVE()
	{
		// Slot 2, for example, gives keys such as S2CharName, S2I and S2S.
		string n = "S" + SaveSlot;
		Saver.SetString(n + "CharName", CharName);
		HeroFX.SaveIt(n + "HFX");
		Data.it.SaveIt(n);
		Award.SaveIt(n);
		Key.SAVEKEYS(n);
		Saver.SetString(n + "I", Pack(I));
		Saver.SetString(n + "S", Pack(S));
	}

	public void LOAD()
	{
		string n = "S" + SaveSlot;
		// Cleared first so that variables from another slot do not carry over, even when this slot
		// is empty.
		I.Clear();
		S.Clear();
		Key.LOADKEYS(n);
		if (!Saver.HasKey(n + "CharName"))
		{
			HeroFX.SetDefaultInit();
			Award.ResetIt();
			for (int i = 0; i < newItems.Length; i++) Data.it.container[i].items = (string[])newItems[i].Clone();
			Data.it.hero.custom = (string[])newCustom.Clone();
			for (int i = 0; i < newColors.Length; i++) Data.it.hero.color[i].color = newColors[i];
			return;
		}
		CharName = Saver.GetString(n + "CharName");
		HeroFX.LoadIt(n + "HFX");
		Data.it.LoadIt(n);
		Award.LoadIt(n);
		foreach (KeyValuePair<string, string> v in Unpack(Saver.GetString(n + "I"))) I[v.Key] = ToInt(v.Value);
		foreach (KeyValuePair<string, string> v in Unpack(Saver.GetString(n + "S"))) S[v.Key] = v.Value;
	}

	public void DeleteSAVE(int slot)
	{
		string n = "S" + slot;
		Saver.DeleteKey(n + "CharName");
		// Only these names are deleted; any other key written under the slot stays in the file.
		foreach (string k in new string[] { "Rang", "EXP", "MaxHP", "MaxEnergy", "Gold", "Stars" }) Saver.DeleteKey(n + "HFX" + k);
		for (int i = 0; i < Data.it.container.Length; i++) Saver.DeleteKey(n + "DC" + i);
		Saver.DeleteKey(n + "HNPCCs");
		Saver.DeleteKey(n + "HNPCClr");
		for (int i = 0; i < Award.Awards.Length; i++) Saver.DeleteKey(n + "AW" + i);
		Key.DELETEKEYS(n);
		Saver.DeleteKey(n + "I");
		Saver.DeleteKey(n + "S");
	}

	/// <summary>
	/// For example, Quest 3 and Gold 10 pack to "Quest=3", a newline, then "Gold=10". For Unpack to
	/// read them back, keys must not hold '=' and no key or value may hold a newline.
	/// </summary>
	static string Pack<T>(VarTable<T> vars)
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, T> v in vars) lines.Add(v.Key + "=" + v.Value);
		return string.Join("\n", lines);
	}

	static IEnumerable<KeyValuePair<string, string>> Unpack(string txt)
	{
		// Each line is split at its first '=', so a value may hold more of them. Lines with no
		// '=', or starting with one, are skipped.
		foreach (string line in txt.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0) yield return new KeyValuePair<string, string>(line.Substring(0, eq), line.Substring(eq + 1));
		}
	}

	// A colour part (0..1) as two hex digits, and back.
	public string ColorHEX(float f)
	{
		// For example, 0.5 gives 127.5, which rounds to 128 and is written "80".
		return Mathf.RoundToInt(Mathf.Clamp01(f) * 255).ToString("X2");
	}

	public float HEXColor(string hex)
	{
		int n;
		// "80" gives 128 / 255, about 0.502; text that is not hex gives 0.
		if (int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out n)) return n / 255f;
		return 0;
	}
}
