/*
 * Tests text and input: language files read from streamingAssetsPath, digit grouping, the name
 * entry box, key rebinding with its saved keys, and key jamming with hot keys. Input.Type,
 * Input.Press and World.Key feed simulated keys, and frames are advanced so the components' Update
 * sees them. The language test swaps streamingAssetsPath and Lang's static state and restores them
 * in finally, so later tests see the shipped settings.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TextInputTests
{
	[Fact]
	public void LanguageFileTranslatesTextsAndDigitsAreGrouped()
	{
		World.Start();
		string assets = Path.Combine(Application.persistentDataPath, "lang");
		Directory.CreateDirectory(assets);
		// Lang.txt names the file to load. In Test.txt each line is key#text: a line starting with
		// # is skipped, the first of the two Hello lines wins, and / becomes a line break.
		// DMode.txt picks the digit grouping.
		File.WriteAllText(Path.Combine(assets, "Lang.txt"), "Test.txt");
		File.WriteAllText(Path.Combine(assets, "Test.txt"), "# Hello#comment\r\nHello#Hallo\nHello#Twice\nTwo lines#Zwei/Zeilen\n\nGold#Geld\n");
		File.WriteAllText(Path.Combine(assets, "DMode.txt"), "space");
		string shipped = Application.streamingAssetsPath;
		Application.streamingAssetsPath = assets;
		// Lang.S is static, so it is cleared both before and after to keep entries from leaking
		// between tests.
		Lang.S.Clear();
		try
		{
			var prefab = World.Prefab("Words", typeof(Lang));
			World.Part(prefab, "Easy", typeof(TextMeshPro)).GetComponent<TMP_Text>().text = "Two lines";
			World.Part(prefab, "Easy", typeof(EasyLang));
			World.Part(prefab, "T2D", typeof(TextMeshPro)).GetComponent<TMP_Text>().text = "Hello";
			var t2 = World.Part(prefab, "T2D", typeof(Text2D)).GetComponent<Text2D>();
			t2.TranslateIt = true;
			// Text2D translates its own text and appends TextEnd, also translated, which gives
			// HalloGeld.
			t2.TextEnd = "Gold";
			var words = Object.Instantiate(prefab);
			World.Frames();
			Assert.Equal("Hallo", Lang.T("Hello"));
			Assert.Equal("Unknown", Lang.T("Unknown"));
			Assert.False(Lang.S.ContainsKey("# Hello"));
			Assert.Equal("Zwei\nZeilen", World.Text<TMP_Text>(words, "Easy").text);
			Assert.Equal("HalloGeld", World.Text<TMP_Text>(words, "T2D").text);

			// With DMode space, 1234567 is grouped by threes with spaces. DotMode 9999 uses dots
			// instead but leaves 9999 itself ungrouped, as an empty DotMode does.
			HeroFX.Gold = 1234567;
			Assert.Equal("1 234 567", Lang.SetNumDots(HeroFX.Gold));
			Lang.DotMode = "9999";
			Assert.Equal("1.234.567", Lang.SetNumDots(HeroFX.Gold));
			HeroFX.Gold = 9999;
			Assert.Equal("9999", Lang.SetNumDots(HeroFX.Gold));
			Lang.DotMode = string.Empty;
			Assert.Equal("9999", Lang.SetNumDots(HeroFX.Gold));
		}
		finally
		{
			Application.streamingAssetsPath = shipped;
			Lang.S.Clear();
			Lang.DotMode = string.Empty;
		}
	}

	/// <summary>
	/// The OK button is a child of the box, which hides it while the name is blank.
	/// </summary>
	static EnterName NameBox()
	{
		var box = World.Prefab("EnterName");
		World.Part(box, "Text", typeof(TextMeshPro));
		var ok = World.ButtonPrefab("OK");
		ok.transform.parent = box.transform;
		box.AddComponent<EnterName>().ButtonOk = ok;
		return Object.Instantiate(box).GetComponent<EnterName>();
	}

	static string Shown(EnterName box) => World.Text<TMP_Text>(box.gameObject).text.Replace("|", "");

	static void Type(string text)
	{
		Input.Type(text);
		World.Frames(2);
	}

	[Fact]
	public void NameIsTypedEditedAndStored()
	{
		World.Start();
		// With SaveSlot 2 the default name shown is Hero 3.
		Game.SaveSlot = 2;
		var box = NameBox();
		World.Frames();
		Assert.Equal("Hero 3", Shown(box));
		Type("\b\b\b\b\b\b");
		Assert.Equal("", Shown(box));
		Assert.False(box.ButtonOk.activeSelf);
		// Spaces alone still count as blank and keep OK hidden.
		Type("   ");
		Assert.False(box.ButtonOk.activeSelf);
		Type("\b\b\bAnn");
		Assert.True(box.ButtonOk.activeSelf);
		World.Key("home");
		Type("Z");
		Assert.Equal("ZAnn", Shown(box));
		World.Key("delete");
		Assert.Equal("Znn", Shown(box));
		World.Key("end");
		// Typing a#b adds only the a.
		Type("a#b");
		Assert.Equal("Znna", Shown(box));
		// Length is capped at 18 characters.
		Type("0123456789abcdefghij");
		Assert.Equal(18, Shown(box).Length);
		World.Frames(10);
		// Holding left moves the caret one place, so the backspace removes c rather than the final
		// d.
		Input.Press("left");
		World.Frames(3);
		Input.Release("left");
		Type("\b");
		Assert.Equal("Znna0123456789abd", Shown(box));
		// Enter_Name stores the shown text as Game.CharName.
		box.SendMessage("Enter_Name");
		Assert.Equal("Znna0123456789abd", Game.CharName);
	}

	[Fact]
	public void KeyIsReboundFromTheNextKeyPressedAndKept()
	{
		World.Start();
		var rebind = World.Prefab("Rebind", typeof(Code));
		// Sending SetKEY Action on each update makes the next key pressed, q, the Action key. The
		// later up press leaves it as q.
		rebind.GetComponent<Code>().code = "void update,send game SetKEY Action";
		var script = Object.Instantiate(rebind);
		World.Key("q");
		Assert.Equal("q", Key.KEYACT);
		Assert.Equal("q", Key.it.GetKEY("Action"));
		World.Key("up");
		Assert.Equal("q", Key.KEYACT);
		Object.Destroy(script);
		World.Frames();

		// GetKEY gives short display names: Spc for space, and A for joystick button 0 when DEVICE
		// is 2.
		Key.KEYJUMP = "space";
		Assert.Equal("Spc", Key.it.GetKEY("Jump"));
		Key.DEVICE = 2;
		Key.KEYSTRIKE = "joystick button 0";
		Assert.Equal("A", Key.it.GetKEY("Strike"));
		// Keys saved under S0 come back after Defaults. Once DELETEKEYS removes them, LOADKEYS
		// leaves the defaults: Action z and DEVICE 0.
		Key.SAVEKEYS("S0");
		Key.Defaults();
		Key.LOADKEYS("S0");
		Assert.Equal("joystick button 0", Key.KEYSTRIKE);
		Assert.Equal("q", Key.KEYACT);
		Key.DELETEKEYS("S0");
		Assert.False(Saver.HasKey("S0KEYACT"));
		Key.LOADKEYS("S0");
		Assert.Equal("z", Key.KEYACT);
		Assert.Equal(0, Key.DEVICE);
	}

	[Fact]
	public void JamHoldsKeysUntilReleasedAndHotKeysPressButtons()
	{
		World.Start();
		var prefab = World.ButtonPrefab("Hot", typeof(Code));
		// UseAtHotKey Action lets the Action key press the button, and z counts as one press.
		prefab.GetComponent<Button>().UseAtHotKey = "Action";
		prefab.GetComponent<Code>().code = "void press,$pressed + 1";
		Object.Instantiate(prefab);
		World.Frames();
		World.Key("z");
		World.Key("s");
		Assert.Equal(1, Game.I["pressed"]);

		Input.Press("z");
		// SetJam with z still held blocks keys and axes until they are released. One frame later
		// JamAll is off and keys read again.
		Key.SetJam();
		Assert.False(Key.GetKeyDown("z"));
		Assert.False(Key.GetKey("x"));
		Input.Press("left");
		Assert.Equal(0, Key.GetAxisRaw("Horizontal"));
		Input.Release("left");
		Input.Release("z");
		World.Frames();
		Assert.False(Key.JamAll || Key.GetKey("z"));
		Input.Press("x");
		Assert.True(Key.GetKey("x"));
		Input.Release("x");
	}
}
