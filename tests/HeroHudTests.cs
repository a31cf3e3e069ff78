/*
 * Tests the hero's rank, health and energy rules, the HUD alarms and indicators, the cheat
 * helpers, HUD widgets bound to game values, and the message, tip and floating-text popups.
 * Levels.Hero places a hero in each test. Values are set directly on HeroFX, Game.I and
 * Game.CharName and read back after frames.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class HeroHudTests
{
	[Fact]
	public void ExperienceRanksTheHeroUpWithAMessage()
	{
		World.Start();
		var menu = CoreTests.TalkMenu();
		// Rank-up messages open "WinTalkMenu", so the talk menu is registered under that name as
		// well.
		Resources.Add("WinTalkMenu", menu);
		var hero = Levels.Hero();
		// At rank 1, 30 experience is expected to give rank 2 with 5 left, and to refill health
		// and energy to the new maxima of 59 and 43.
		HeroFX.EXP = 30;
		World.Frames();
		Assert.Equal((2, 5, 59, 43), (HeroFX.Rang, HeroFX.EXP, HeroFX.MaxHP, HeroFX.MaxEnergy));
		Assert.Equal((59, 43), (HeroFX.HP, HeroFX.Energy));
		World.Frames();
		Assert.Equal("Rank Up!\n\nRank: 2\nHPUp 59\nEnUp 43", Game.MENU.transform.Find("Menu/Frame/Text").GetComponent<TMP_Text>().text);
		Game.it.CloseMenu(0);

		// LevelUpForce adds one rank and keeps the 5 experience; LevelUpForce10 adds ten more,
		// reaching 14, and clears the experience.
		hero.LevelUpForce();
		World.Frames();
		Assert.Equal((3, 5), (HeroFX.Rang, HeroFX.EXP));
		Game.it.CloseMenu(0);
		hero.LevelUpForce10();
		World.Frames();
		Assert.Equal((14, 0), (HeroFX.Rang, HeroFX.EXP));
	}

	[Fact]
	public void HealthAndEnergyFollowRankAndDifficulty()
	{
		World.Start();
		var hero = Levels.Hero();
		HeroFX.Rang = 10;
		// At rank 10, difficulty -1 gives 143 health and 138 energy, 1 gives 53 and 31, and 0
		// gives 95 and 55 and refills health.
		hero.DiffChange(-1);
		Assert.Equal((143, 138), (HeroFX.MaxHP, HeroFX.MaxEnergy));
		hero.DiffChange(1);
		Assert.Equal((53, 31), (HeroFX.MaxHP, HeroFX.MaxEnergy));
		hero.DiffChange(0);
		Assert.Equal((95, 55, 95), (HeroFX.MaxHP, HeroFX.MaxEnergy, HeroFX.HP));
	}

	[Fact]
	public void AlarmsAndIndicatorsShowTheHerosState()
	{
		World.Start();
		var hero = Levels.Hero();
		World.Frames();
		Assert.False(hero.HPAlarm.activeSelf || hero.EnAlarm.activeSelf);
		HeroFX.HP = 5;
		HeroFX.Energy = 5;
		World.Frames();
		Assert.True(hero.HPAlarm.activeSelf && hero.EnAlarm.activeSelf);
		// The health bar's width is HP over MaxHP.
		Assert.Equal(5f / HeroFX.MaxHP, hero.HPBar.transform.localScale.x, 3);

		Match3.QUESTNUM = 1;
		var m = Levels.Play(Levels.Level(3, 1, new[] { Levels.BlockPrefab("Red") }), 2);
		Match3.HPPlus = -3;
		Match3.EnPlus = 10;
		// NextStep shows the board's health and energy changes as signed texts, which hide again
		// within 110 frames.
		m.NextStep();
		World.Frames();
		Assert.True(hero.HPPlus.activeSelf && hero.EnPlus.activeSelf);
		Assert.Equal(("-3", "+10"), (hero.HPPlusText.text, hero.EnPlusText.text));
		World.Frames(110);
		Assert.False(hero.HPPlus.activeSelf || hero.EnPlus.activeSelf);
	}

	[Fact]
	public void CheatsGiveResourcesItemsStarsAndGold()
	{
		World.Start();
		var hero = Levels.Hero();
		hero.GetResources();
		hero.CheatAllItems();
		Assert.All(new[] { "Wood", "IronOre", "Lotos", "Crystal", "Mushroom", "Berry", "Flower", "Axe", "UseAll", "UseTrap" }, n => Assert.Equal(99, Game.I[n]));
		hero.GoldPlus(40);
		Assert.Equal(40, HeroFX.Gold);
		hero.GoldReset();
		Assert.Equal(0, HeroFX.Gold);
		hero.SetAllStars();
		// GetAllStars recounts the stars set by SetAllStars, giving 200.
		HeroFX.GetAllStars();
		Assert.Equal(200, HeroFX.AllStars);
		hero.ResetAllStars();
		hero.SetStars(3, new Vector3Int(1, 0, 1));
		Game.it.SAVE();
		hero.ResetAllStars();
		Game.it.LOAD();
		Assert.Equal(new Vector3Int(1, 0, 1), hero.GetStars(3));
		// The level-3 stars come back with LOAD, but AllStars stays 0 because the stars are not
		// recounted here.
		Assert.Equal(0, HeroFX.AllStars);
	}

	static TMP_Text Label(GameObject root, string name, string mode)
	{
		// Adds a TextMeshPro label with a Text2D in the given special mode.
		var t = World.Part(root, name, typeof(TextMeshPro), typeof(Text2D)).GetComponent<Text2D>();
		t.SpecialMode = mode;
		return t.GetComponent<TMP_Text>();
	}

	[Fact]
	public void WidgetsShowTheGamesVariables()
	{
		World.Start();
		var hud = World.Prefab("HUD");
		var bar = World.Part(hud, "Bar", typeof(Bar2D)).GetComponent<Bar2D>();
		bar.GameVariable = "MFX";
		bar.MaxVariable = 100;
		var knob = World.Part(hud, "Knob", typeof(BoxCollider2D), typeof(Scroll2D));
		// The knob's starting x of 4 marks the full-scale end, so MFX 25 of 100 puts it at x 1 and
		// the bar at scale 0.25.
		knob.transform.localPosition = new Vector3(4, 0, 0);
		bar.Scroll = knob.GetComponent<Scroll2D>();
		var quest = World.Part(hud, "Quest", typeof(TextMeshPro), typeof(Text2D)).GetComponent<Text2D>();
		quest.INT = "Quest";
		quest.AlwaysWork = true;
		quest.TextEnd = "!";
		var labels = new[] { ("Gold", "gold"), ("Name", "name"), ("Diff", "diff"), ("Stars", "stars"), ("Level", "levelNum") };
		foreach (var (n, mode) in labels) Label(hud, n, mode);
		var vars = World.Part(hud, "Vars").AddComponent<MenuList>();
		vars.Mode = "vars";
		vars.target = "it";
		// HideByVars switches off the Ore slot because Ore is 0, while Wood shows its count of 4.
		vars.HideByVars = true;
		vars.transform.localPosition = new Vector3(0, -3, 0);
		vars.MenuNames = new[] { "Wood", "Ore" };
		vars.Size = new Vector2Int(2, 1);
		vars.BlankButton = new[] { World.ButtonPrefab("Slot") };
		Lib.obj["Wood"] = World.Prefab("Wood");
		Lib.obj["Ore"] = World.Prefab("Ore");
		Game.I["Wood"] = 4;
		Game.I["MFX"] = 25;
		Game.I["Quest"] = 7;
		Game.I["Diff"] = 1;
		Game.CharName = "Ann";
		HeroFX.Gold = 1234;
		hud = Object.Instantiate(hud);
		World.Frames(2);
		Assert.Equal(0.25f, hud.transform.Find("Bar").localScale.x, 3);
		Assert.Equal(new Vector3(1, 0, 0), hud.transform.Find("Knob").localPosition);
		Assert.Equal("7!", World.Text<TMP_Text>(hud, "Quest").text);
		// Diff 1 reads "Difficulty:  Hard", the stars show 0, and the level number is blank here.
		Assert.Equal(new[] { "Gold: 1234", "Ann", "Difficulty:  Hard", "0", "" }, labels.Select(l => World.Text<TMP_Text>(hud, l.Item1).text));
		var slots = hud.transform.Find("Vars").GetComponent<MenuList>().butt;
		Assert.Equal(("4", true, false), (World.Text<TMP_Text>(slots[0].gameObject).text, slots[0].ACT_ON, slots[1].ACT_ON));

		World.MouseTo(hud.transform.Find("Knob").position);
		Input.Press("mouse 0");
		World.Frames(2);
		// Dragging to x 3 sets MFX to 75; the mouse's y is ignored, and the knob stays on its
		// line.
		World.MouseTo(new Vector3(3, 0.5f, 0));
		World.Frames();
		Input.Release("mouse 0");
		World.Frames();
		Assert.Equal(75, Game.I["MFX"]);
		Assert.Equal(new Vector3(3, 0, 0), hud.transform.Find("Knob").localPosition);
	}

	[Fact]
	public void MessagesTipsAndFloatingTextsComeAndGo()
	{
		World.Start();
		World.Frames();
		Vector3 away = Message.it.transform.localPosition;
		// The "/" becomes a line break; the message slides more than 9 units in and is back home
		// by frame 180.
		Message.it.Run("Hello/there");
		World.Frames(60);
		Assert.Equal("Hello\nthere", World.Text<TMP_Text>(Message.it.gameObject).text);
		Assert.True(Vector3.Distance(Message.it.transform.localPosition, away) > 9);
		World.Frames(120);
		Assert.True(Vector3.Distance(Message.it.transform.localPosition, away) < 0.1f);

		Vector3 hidden = Tips.it.transform.localPosition;
		// Showing the tip moves it 1000 forward on z, and 30 frames later it is back.
		Tips.it.Show("Tip/one", 0.5f);
		World.Frames();
		Assert.Equal("Tip\none", World.Text<TMP_Text>(Tips.it.gameObject).text);
		Assert.Equal(hidden.z + 1000, Tips.it.transform.localPosition.z);
		World.Frames(30);
		Assert.Equal(hidden.z, Tips.it.transform.localPosition.z);

		// The floating text rises and is destroyed within 80 frames.
		Game.it.CreateText("+5", new Vector3(1, 1, 0), new Color(1, 1, 0, 1), 10, 0.5f);
		GameObject text = Game.Last;
		World.Frames(10);
		Assert.Equal("+5", text.GetComponent<TMP_Text>().text);
		Assert.True(text.transform.position.y > 1);
		World.Frames(70);
		Assert.False(text);
	}
}
