/*
 * Tests the map flow from a level group icon, through its level list, to playing a level and
 * returning. Map builds the whole set in code: state icons in Lib.obj, a level button that runs a
 * script when pressed, a LevelsMenu registered with Resources, and a group icon whose script opens
 * that menu. MapAwardsTests reuses Map for its own groups. The single test here plays the first
 * level to a win and checks the rewards and the refreshed list.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MapTests
{
	static GameObject red = Levels.BlockPrefab("Red");

	// The map's level group icon and its level list menu, as the map scene holds them.
	public static GameObject Map(GameObject[] levels, int levelNum = 1, bool boss = false)
	{
		// Icons the list puts on level buttons. In the tests a finished level gets hudNo, the next
		// playable one gets hudOkay, and a playable boss slot gets hudOkayBoss.
		Lib.obj["hudOkay"] = World.Prefab("hudOkay", typeof(SpriteRenderer));
		Lib.obj["hudNo"] = World.Prefab("hudNo", typeof(SpriteRenderer));
		Lib.obj["hudOkayBoss"] = World.Prefab("hudOkayBoss", typeof(SpriteRenderer));
		Lib.obj["hudNoBoss"] = World.Prefab("hudNoBoss", typeof(SpriteRenderer));
		var levelButton = World.ButtonPrefab("LevelButton", typeof(Code));
		levelButton.GetComponent<Button>().DontUseContent = true;
		// Pressing a level button runs this script. Afterwards the test expects the menu to be
		// gone and the level to be playing.
		levelButton.GetComponent<Code>().code = "void press,helper lib!0,close";
		var stars = levelButton.AddComponent<SubStars>();
		stars.Star1 = World.Part(levelButton, "S1", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		stars.Star2 = World.Part(levelButton, "S2", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		stars.Star3 = World.Part(levelButton, "S3", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		// Stars start black. After a one-star win the first star is expected to turn white.
		foreach (var s in new[] { stars.Star1, stars.Star2, stars.Star3 }) s.color = new Color(0, 0, 0, 1);

		var menu = World.Prefab("LevelsMenu");
		World.Part(menu, "Play/Direction");
		// Only some of the five slots get content. Listed skips the empty ones, and the count
		// starts at one for a fresh group and grows as levels are won.
		var list = World.Part(menu, "List", typeof(LastSubLevelOptions)).AddComponent<MenuList>();
		list.Mode = "levels";
		list.target = "button";
		list.Size = new Vector2Int(5, 1);
		list.ForceResizeArray = true;
		list.BlankButton = new[] { levelButton };
		Resources.Add("LevelsMenu", menu);

		var icon = World.ButtonPrefab("Forest", typeof(Code));
		icon.GetComponent<Code>().code = "void press,menu LevelsMenu";
		var sub = icon.AddComponent<SubLevels>();
		sub.levels = levels;
		sub.LevelNum = levelNum;
		sub.isLastSlotBoss = boss;
		// Its y of 2 is the height the cloud barrier is expected at while only this group is open.
		icon.transform.position = new Vector3(-3, 2, 0);
		return Object.Instantiate(icon);
	}

	/// <summary>
	/// Content names of the open menu's buttons, skipping slots without content.
	/// </summary>
	static string[] Listed() => Game.MENU.GetComponentsInChildren<Button>().Where(b => b.MyContent).Select(b => b.MyContent.name).ToArray();

	[Fact]
	public void WonLevelGivesRewardsAndReturnsToTheLevelList()
	{
		World.Start();
		Levels.Hero();
		// A Red task of 1 and Star1 at one touch let two clicks on the board's first cell win with
		// one star.
		var level = Levels.Level(3, 1, new[] { red }, ("Red", 1));
		level.GetComponent<Match3>().Star1.MaxTouch = 1;
		var icon = Map(new[] { level, Levels.Level(3, 1, new[] { red }) });
		World.Frames(2);

		World.Click(icon);
		World.Frames(2);
		Assert.Equal("LevelsMenu", Game.MENU.name);
		Assert.Equal(new[] { "hudOkay" }, Listed());
		Assert.False(Game.MENU.transform.Find("Play/Direction").gameObject.activeSelf);

		World.Click(Game.MENU.GetComponentsInChildren<Button>()[0].gameObject);
		World.Frames(80);
		Assert.Empty(Game.Menus);
		Assert.Equal(1, Match3.QUESTNUM);
		Block b = Match3.Map[0, 0];
		World.Click(b.gameObject);
		World.Click(b.gameObject);
		// Quest is still 0 at the moment of the win. It becomes 1 only after the closing frames,
		// once the level object is gone.
		Assert.Equal("win", Match3.ResultMode);
		Assert.Equal(0, Game.I["Quest"]);

		World.Frames(110);
		Assert.False(Match3.it);
		Assert.Equal(1, Game.I["Quest"]);
		// After returning: one EXP, one star stored for level 1, level 2 added to the list, and
		// the EXP already written under S0HFXEXP.
		Assert.Equal(1, HeroFX.EXP);
		Assert.Equal(new Vector3Int(1, 0, 0), HeroFX.it.GetStars(1));
		Assert.Equal("LevelsMenu", Game.MENU.name);
		Assert.Equal(new[] { "hudNo", "hudOkay" }, Listed());
		Assert.Equal(1, Saver.GetInt("S0HFXEXP"));
		Assert.Equal(new Color(1, 1, 1, 1), Game.MENU.GetComponentsInChildren<SubStars>()[0].Star1.color);
	}
}
