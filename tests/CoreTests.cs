/*
 * Drives the game's core flow through the World test harness: start-up, profile slots, menus and
 * level loading. Each test resets through World.Start, or Player.Clear for the start-up test, and
 * then advances play with World.Frames, so every assertion reads state only after the frames a
 * step needs. Slot builds save-slot buttons, and TalkMenu registers a three-button dialog prefab
 * under the resource name "TalkMenu", which DialogTests and HeroHudTests reuse.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests
{
	[Fact]
	public void StartShowsTheLogoThenLoadsTitle()
	{
		Player.Clear();
		Assert.Equal(0, Program.Main());
		Assert.Equal("TITLE", SceneManager.GetActiveScene().name);
		Assert.Single(Object.FindObjectsOfType(typeof(Game)));
	}

	/// <summary>
	/// Builds a button prefab with a second label "Text2" and a profileSlot, and returns a live
	/// copy; deleteMode selects the delete variant of the slot.
	/// </summary>
	static GameObject Slot(int num, bool deleteMode, string code = "")
	{
		var prefab = World.ButtonPrefab("Slot" + num);
		World.Part(prefab, "Text2", typeof(TextMeshPro));
		var slot = prefab.AddComponent<profileSlot>();
		slot.num = num;
		slot.DeleteMode = deleteMode;
		// An empty code means no Code component is added at all.
		if (code != "") prefab.AddComponent<Code>().code = code;
		return Object.Instantiate(prefab);
	}

	[Fact]
	public void ProfileIsSavedFoundLoadedAndDeleted()
	{
		World.Start();
		Game.SaveSlot = 1;
		Game.CharName = "Ann";
		HeroFX.Gold = 120;
		Game.I["Quest"] = 7;
		// Saves into slot 1; the values are wiped afterwards, so the later load must bring them
		// back from storage.
		Game.it.SAVE();
		Data.it.hero.color = Data.it.hero.color.Append(new IdColor { id = "Eyes", color = new Color(1, 0, 0) }).ToArray();
		HeroFX.Gold = 0;
		Game.I.Clear();

		var slot = Slot(1, false);
		var empty = Slot(2, false);
		// One frame lets the slots read the saved profiles: slot 1 shows name, rank and gold, and
		// slot 2 has no save and shows "*New*".
		World.Frames();
		Assert.Equal("Ann", World.Text<TMP_Text>(slot).text);
		Assert.Equal("Rank: 1\nGold: 120", World.Text<TMP_Text>(slot, "Text2").text);
		Assert.Equal("*New*", World.Text<TMP_Text>(empty).text);

		World.Click(slot);
		// The load changes scene over several frames, so 30 are run before the restored values are
		// checked.
		World.Frames(30);
		Assert.Equal("TITLE", SceneManager.GetActiveScene().name);
		Assert.Equal("Ann", Game.CharName);
		Assert.Equal(120, HeroFX.Gold);
		Assert.Equal(7, Game.I["Quest"]);
		Assert.Empty(Data.it.container[0].items);

		// With slot 0 in use, slot 1 may be deleted; deleting clears each "S1" key checked below
		// and returns to the profile scene.
		Game.SaveSlot = 0;
		var deleter = Slot(1, true, "void press,send it Deleter");
		World.Frames();
		World.Click(deleter);
		World.Frames(30);
		Assert.Equal("PROFILES", SceneManager.GetActiveScene().name);
		Assert.False(Saver.HasKey("S1CharName"));
		Assert.False(Saver.HasKey("S1HFXGold"));
		Assert.False(Saver.HasKey("S1I"));
	}

	[Fact]
	public void SlotInUseCannotBeDeleted()
	{
		World.Start();
		Game.CharName = "Bob";
		Game.it.SAVE();
		// Slot 0 is the one just saved, so the delete button refuses it and switches itself off.
		var slot = Slot(0, true);
		World.Frames();
		Assert.Equal("YouCantDeleteYourSlot", World.Text<TMP_Text>(slot).text);
		Assert.False(slot.GetComponent<Button>().ACT_ON);
	}

	[Fact]
	public void LoadOfAnEmptySlotStartsANewGame()
	{
		World.Start();
		HeroFX.Gold = 50;
		HeroFX.Rang = 4;
		Game.I["Quest"] = 3;
		Data.it.container[1].AddItem("Hat1");
		Data.it.hero.custom[1] = "Hat1";
		Data.it.hero.color[1].color = new Color(1, 0, 0);
		Game.SaveSlot = 3;
		// Slot 3 was never saved, so LOAD resets every value set above to a new-game start: no
		// gold, rank 1, full health, an empty container and the default look.
		Game.it.LOAD();
		Assert.Equal(0, HeroFX.Gold);
		Assert.Equal(1, HeroFX.Rang);
		Assert.Equal(0, Game.I["Quest"]);
		Assert.Equal(HeroFX.MaxHP, HeroFX.HP);
		Assert.Empty(Data.it.container[1].items);
		Assert.Null(Data.it.hero.custom[1]);
		Assert.Equal(Color.white, Data.it.hero.color[1].color);
	}

	public static GameObject TalkMenu()
	{
		var menu = World.Prefab("TalkMenu");
		World.Part(menu, "Menu/Frame/Text", typeof(TextMeshPro));
		var buttons = World.Part(menu, "Menu/Buttons");
		var talk = menu.AddComponent<Talk>();
		talk.Buttons = new[] { "Yes", "No", "Maybe" }.Select(n =>
		{
			var b = World.ButtonPrefab(n, typeof(TalkButton));
			b.transform.parent = buttons.transform;
			// The x offset is n.Length - 3, so Yes sits at 0, No at -1 and Maybe at 2.
			b.transform.localPosition = new Vector3(n.Length - 3, -2, 0);
			return b.GetComponent<TalkButton>();
		}).ToArray();
		Resources.Add("TalkMenu", menu);
		return menu;
	}

	[Fact]
	public void MenuOpensWithTextAndAnswersAndClosesOnAnswer()
	{
		World.Start();
		TalkMenu();
		var npc = World.Prefab("npc", typeof(Code));
		// The script asks "Hello" with only Yes and No, so two of the three buttons are expected,
		// and case No sets answered to 2.
		npc.GetComponent<Code>().code = "void start,ask Hello Yes/No,case Yes,$answered = 1,case No,$answered = 2,end";
		Object.Instantiate(npc);
		World.Frames(2);
		Assert.Single(Game.Menus);
		GameObject menu = Game.MENU;
		Assert.Equal("Hello", menu.transform.Find("Menu/Frame/Text").GetComponent<TMP_Text>().text);
		var buttons = menu.GetComponentsInChildren<TalkButton>();
		Assert.Equal(2, buttons.Length);
		Assert.Equal("No", World.Text<TMP_Text>(buttons[1].gameObject).text);

		World.Click(buttons[1].gameObject);
		World.Frames(2);
		Assert.Empty(Game.Menus);
		// A destroyed GameObject compares false, so this checks the menu was destroyed and not
		// only removed from Game.Menus.
		Assert.False(menu);
		Assert.Equal(2, Game.I["answered"]);
	}

	[Fact]
	public void CloseMenuClosesTheTopOneOrAll()
	{
		World.Start();
		TalkMenu();
		Game.it.OpenMenu("TalkMenu", "one");
		Game.it.OpenMenu("TalkMenu", "two");
		Game.it.OpenMenu("TalkMenu", "three");
		// CloseMenu(1) closes just the top menu and leaves "two" on top; CloseMenu(0) then closes
		// all of them at once.
		Game.it.CloseMenu(1);
		World.Frames();
		Assert.Equal(2, Game.Menus.Count);
		Assert.Equal("two", Game.MENU.transform.Find("Menu/Frame/Text").GetComponent<TMP_Text>().text);
		Game.it.CloseMenu(0);
		Assert.Empty(Game.Menus);
		Assert.Null(Game.MENU);
	}

	[Fact]
	public void LevelLoadsThroughTheFade()
	{
		World.Start();
		World.Frames(15);
		Assert.Equal("game", Game.state);
		string loaded = null;
		float alphaAtLoad = 0;
		// Records the scene name and the fade alpha at the moment of loading, to show the screen
		// is fully covered (alpha 1) when the scene swaps.
		System.Action<Scene, LoadSceneMode> onLoad = (s, m) => { loaded = s.name; alphaAtLoad = HUDCam.RGBA.a; };
		SceneManager.sceneLoaded += onLoad;
		var leftOver = new GameObject("left over");
		Game.it.LoadLEVEL("MAP", string.Empty);
		// Five frames in, the fade is running and the scene is not loaded yet; ten more frames
		// complete the load.
		World.Frames(5);
		Assert.Equal("fade", Game.state);
		Assert.Null(loaded);
		World.Frames(10);
		SceneManager.sceneLoaded -= onLoad;
		Assert.Equal("MAP", loaded);
		// The object made before loading goes with the old scene, while the Game instance survives
		// the swap.
		Assert.False(leftOver);
		Assert.True(Game.it);
		Assert.Equal(1f, alphaAtLoad);
		World.Frames(12);
		Assert.Equal("game", Game.state);
		Assert.Equal(0f, HUDCam.RGBA.a);
	}
}
