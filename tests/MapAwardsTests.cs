/*
 * Drives awards, map groups and map slots end to end through the World harness, and checks results
 * in the shared static game state (Game, HeroFX, Match3) rather than in return values. Each test
 * begins with World.Start and builds its prefabs in code. Prefabs the game loads by name are
 * registered with Resources.Add, and frames are advanced so Start and Update run before anything
 * is asserted. The award test runs give, show, dismiss, list, tip and save/load as one sequence,
 * so each later step depends on the earlier ones.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MapAwardsTests
{
	/// <summary>
	/// Builds an award prefab with the components the award list and tips read. The name given is
	/// what the message text and the list are expected to show.
	/// </summary>
	static GameObject Award(string name) => World.Prefab(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(AwardIcon));

	[Fact]
	public void AwardIsGivenShownListedAndSaved()
	{
		HeroFX.Stars = null; // as in a fresh program, before [Game] boots
		World.Start(load: false);
		Levels.Hero();
		// Three awards. AwardsCheck keeps one flag per award in the same order, and AwardsForCE
		// marks only the third entry.
		Game.Award.Awards = new[] { Award("awGold1"), Award("awRang1"), Award("awCE") };
		Game.Award.AwardsCheck = new int[3];
		Game.Award.AwardsForCE = new[] { false, false, true };
		var message = World.Prefab("AwardMessage");
		// The message's text field must point at its TextMeshPro child, because the assertion
		// below reads the award name through it.
		message.AddComponent<AwardMessage>().text = World.Part(message, "Text", typeof(TextMeshPro)).GetComponent<TMP_Text>();
		Resources.Add("AwardMessage", message);
		World.Frames(10);
		// No award is earned yet, so no menu should open during these frames.
		Assert.Empty(Game.Menus);

		Game.it.LOAD();
		// Raising gold after LOAD earns the first award. Ten frames later the AwardMessage menu is
		// expected, with the award name on a second line and a child named awGold1.
		HeroFX.Gold = 5000;
		World.Frames(10);
		Assert.Equal("AwardMessage", Game.MENU.name);
		Assert.Equal("New Award!\nawGold1", Game.MENU.GetComponent<AwardMessage>().text.text);
		Assert.Equal("awGold1", Game.MENU.transform.Find("awGold1").name);
		// A click anywhere closes the message, after which AwardsCheck holds 1 only at index 0.
		World.Click(Vector3.zero);
		Assert.Empty(Game.Menus);
		Assert.Equal(new[] { 1, 0, 0 }, Game.Award.AwardsCheck);

		// In award mode the MenuList fills one Slot button per award, and getTips lets hovering a
		// slot show that award's name in Tips.
		var list = World.Prefab("AwardsMenu", typeof(AwardsMenu));
		var ml = World.Part(list, "List").AddComponent<MenuList>();
		ml.Mode = "award";
		ml.target = "parent";
		ml.ForceResizeArray = true;
		ml.BlankButton = new[] { World.ButtonPrefab("Slot") };
		ml.BlankButton[0].GetComponent<Button>().getTips = true;
		list = Object.Instantiate(list);
		World.Frames(2);
		var icons = list.GetComponentsInChildren<AwardIcon>();
		Assert.Equal(new[] { "awGold1", "awRang1", "awCE" }, icons.Select(i => i.name));
		// Earned awards draw in plain white, while the unearned icons[1] is expected black at a
		// quarter alpha.
		Assert.Equal(new Color(1, 1, 1, 1), icons[0].GetComponent<SpriteRenderer>().color);
		Assert.Equal(new Color(0, 0, 0, 0.25f), icons[1].GetComponent<SpriteRenderer>().color);
		World.MouseTo(icons[1].transform.position);
		World.Frames();
		Assert.Equal("awRang1", World.Text<TMP_Text>(Tips.it.gameObject).text);

		// The round trip SAVE, ResetIt, LOAD must give back the same flags as before it.
		Game.it.SAVE();
		Game.Award.ResetIt();
		Game.it.LOAD();
		Assert.Equal(new[] { 1, 0, 0 }, Game.Award.AwardsCheck);
	}

	[Fact]
	public void MapGroupsFollowQuestProgress()
	{
		World.Start();
		Levels.Hero();
		// Sprite the finished group's icon is expected to show.
		Lib.sprites["OkayIcon2"] = new Sprite { name = "OkayIcon2" };
		var red = Levels.BlockPrefab("Red");
		var forest = MapTests.Map(new[] { Levels.Level(3, 1, new[] { red }), Levels.Level(3, 1, new[] { red }) });
		// The cave group starts at level 3 and ends in a boss slot. Until the quest reaches it,
		// the group is expected to be switched off and parked at y = -2000 + 4, which is 2000
		// below its set height of 4.
		var cave = MapTests.Map(new[] { Levels.Level(3, 1, new[] { red }), Levels.Level(3, 1, new[] { red }) }, 3, true);
		cave.transform.position = new Vector3(3, 4, 0);
		var clouds = World.Prefab("Clouds", typeof(CloudBarrier));
		// The barrier's height is expected to stay within MinHigh -5 and MaxHigh 10. It follows
		// the highest open group: the forest's y of 2 at first, then the cave's y of 4.
		clouds.GetComponent<CloudBarrier>().MinHigh = -5;
		clouds.GetComponent<CloudBarrier>().MaxHigh = 10;
		clouds = Object.Instantiate(clouds);
		World.Frames(60);
		Assert.True(forest.GetComponent<SubLevels>().isOn);
		Assert.False(cave.GetComponent<SubLevels>().isOn);
		Assert.Equal(-2000 + 4, cave.transform.position.y, 3);
		Assert.Equal(2, clouds.transform.position.y, 1);

		// Quest 3 opens the cave, whose first level is 3. The finished forest then shows OkayIcon2
		// and the cave shows no sprite.
		Game.I["Quest"] = 3;
		World.Frames(60);
		Assert.True(cave.GetComponent<SubLevels>().isOn);
		Assert.Equal("OkayIcon2", forest.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Null(cave.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(4, clouds.transform.position.y, 1);

		World.Click(cave);
		World.Frames(2);
		var buttons = Game.MENU.GetComponentsInChildren<Button>();
		// With two levels from LevelNum 3 and a boss last slot, the menu lists hudNo for level 3
		// and hudOkayBoss for the boss, labelled Level 4.
		Assert.Equal(new[] { "hudNo", "hudOkayBoss" }, buttons.Select(b => b.MyContent.name));
		Assert.Equal(new[] { "Level 3", "Boss\n(Level 4)" }, buttons.Select(b => World.Text<TMP_Text>(b.gameObject).text));
		Assert.Equal(new[] { 3, 4 }, buttons[0].MASTER.LevelNum);
		Assert.True(Game.MENU.transform.Find("Play/Direction").gameObject.activeSelf == false);
		// Pressing the boss button, index 1, is expected to move LastSubLevelTest from 0 to 1 and
		// set QUESTNUM to that button's level, 4.
		Assert.Equal(0, HeroFX.LastSubLevelTest);
		World.Click(buttons[1].gameObject);
		Assert.Equal(1, HeroFX.LastSubLevelTest);
		Assert.Equal(4, Match3.QUESTNUM);
	}

	[Fact]
	public void MapSlotNamesThePlaceAndNewPlaceIsMarkedUntilPressed()
	{
		World.Start();
		// NewPlace is expected to add a (Text2) child reading New. That is why the prefab is
		// registered by name and why the lookups below include the (Clone) suffix.
		var text = World.Prefab("(Text2)", typeof(TextMeshPro));
		Resources.Add("(Text2)", text);
		var slot = World.ButtonPrefab("Old Mill", typeof(MapSlot));
		var place = World.ButtonPrefab("Shop", typeof(NewPlace));
		place.GetComponent<NewPlace>().ID = "k";
		place.transform.position = new Vector3(3, 0, 0);
		slot = Object.Instantiate(slot);
		// Renamed after Instantiate to drop the (Clone) suffix, since the slot's name is what Loc
		// and the message should hold.
		slot.name = "Old Mill";
		place = Object.Instantiate(place);
		World.Frames();
		Assert.Equal("New", place.transform.Find("(Text2)(Clone)").GetComponent<TMP_Text>().text);
		World.Click(slot);
		Assert.Equal("Old Mill", Game.S["Loc"]);
		Assert.Equal("Old Mill", World.Text<TMP_Text>(Message.it.gameObject).text);
		// Pressing the place stores its ID in Game.S["New"]. From then on the marker is gone, and
		// a fresh copy with the same ID gets none either.
		World.Click(place);
		Assert.Equal("k", Game.S["New"]);
		World.Frames();
		Assert.Null(place.transform.Find("(Text2)(Clone)"));
		var again = Object.Instantiate(place.gameObject);
		World.Frames();
		Assert.Null(again.transform.Find("(Text2)(Clone)"));
	}
}
