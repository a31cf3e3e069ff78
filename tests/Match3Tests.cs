/*
 * Exercises the Match3 board through its static state. Map holds the Block in each cell, Choosed
 * marks selected cells, and Steps, BlockCount, ResultMode and HeroFX.Energy record outcomes. Board
 * resets the world, adds a hero, sets QUESTNUM and plays a level built from Red and Blue. Tests
 * then overwrite cells with Levels.Put and either call board methods directly or click twice, the
 * first click selecting a group and the second breaking it. Frames are advanced wherever falling,
 * refilling or end-of-level animations must finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class Match3Tests
{
	/// <summary>
	/// Red and Blue have different names, which is what group matching compares.
	/// </summary>
	static GameObject red = Levels.BlockPrefab("Red"), blue = Levels.BlockPrefab("Blue", 0);

	static Match3 Board(int x, int y, params (string, int)[] tasks)
	{
		World.Start();
		Levels.Hero();
		Match3.QUESTNUM = 1;
		return Levels.Play(Levels.Level(x, y, new[] { red, blue }, tasks));
	}

	/// <summary>
	/// Number of selected cells; each selected entry of Choosed counts as 1 in these tests.
	/// </summary>
	static int Selected() => Match3.Choosed.Cast<int>().Sum();

	[Fact]
	public void GroupIsSelectedThenBrokenAndRefilled()
	{
		// The first click is expected to select all six cells and put the cursor on the clicked
		// block. The second click breaks them, counting one step and six blocks.
		var m = Board(3, 2, ("Red", 100));
		HeroFX.Energy = 10;
		Block first = Match3.Map[1, 0];
		World.Click(first.gameObject);
		Assert.Equal(6, Selected());
		Assert.True(first.Cursor.activeSelf);
		Assert.Same(first, Match3.Cursor2Target);

		World.Click(first.gameObject);
		Assert.Equal(6, Match3.BlockCount);
		Assert.Equal(1, Match3.Steps);
		// Breaking six blocks raises Energy from 10 to 20. In the next test a group of two leaves
		// Energy unchanged and a single block costs 10.
		Assert.Equal(20, HeroFX.Energy);
		Assert.Equal("fall", first.fallMode);
		Assert.Equal(0, Selected());
		// Right after the break every cell already holds a live block with an empty fallMode. The
		// broken block has left the map and is destroyed within 80 frames.
		Assert.All(Match3.Map.Cast<Block>(), b => { Assert.True(b); Assert.Equal("", b.fallMode); });
		World.Frames(80);
		Assert.False(first);
	}

	[Fact]
	public void EnergyRuleFollowsTheGroupSize()
	{
		// Blue at (0,0) and (1,0) makes a two-block group, and breaking it keeps Energy at 15. A
		// lone Blue at (2,2) then drops Energy to 5, and both breaks count as steps.
		var m = Board(3, 3);
		HeroFX.Energy = 15;
		Levels.Put(blue, 0, 0);
		Levels.Put(blue, 1, 0);
		World.Frames(80);
		World.Click(Match3.Map[0, 0].gameObject);
		World.Click(Match3.Map[0, 0].gameObject);
		Assert.Equal(15, HeroFX.Energy);
		Levels.Put(blue, 2, 2);
		World.Frames(80);
		World.Click(Match3.Map[2, 2].gameObject);
		World.Click(Match3.Map[2, 2].gameObject);
		Assert.Equal(5, HeroFX.Energy);
		Assert.Equal(2, Match3.Steps);
	}

	[Fact]
	public void GroupTakesTouchingBlocksOfTheSameNameOnly()
	{
		// (1,0), (1,1) and (2,1) touch side by side, while (3,2) touches (2,1) only diagonally, so
		// the group is three cells. Passing true selects only the start cell.
		var m = Board(4, 3);
		Levels.Put(blue, 1, 0);
		Levels.Put(blue, 1, 1);
		Levels.Put(blue, 2, 1);
		Levels.Put(blue, 3, 2);
		m.SelectCheckTiles(new Vector2Int(1, 0), false);
		Assert.Equal(3, Selected());
		Assert.Equal(0, Match3.Choosed[3, 2]);
		m.SelectCheckTiles(new Vector2Int(1, 0), true);
		Assert.Equal(1, Selected());
		// ResetCursors clears the whole selection and Cursor2Target.
		m.ResetCursors();
		Assert.Equal(0, Selected());
		Assert.Null(Match3.Cursor2Target);
	}

	[Fact]
	public void DragSwapsTwoBlocksAsAStep()
	{
		var m = Board(3, 1);
		// Dragging from (0,0) to (2,0) swaps these blocks even though they are not neighbours. It
		// updates Place and counts one step.
		Block a = Match3.Map[0, 0], b = Match3.Map[2, 0];
		World.Drag(a.transform.position, b.transform.position);
		World.Frames();
		Assert.Same(a, Match3.Map[2, 0]);
		Assert.Same(b, Match3.Map[0, 0]);
		Assert.Equal(new Vector2Int(2, 0), a.Place);
		Assert.Equal(1, Match3.Steps);
	}

	/// <summary>
	/// option sets the gravity through ChangeMove. The block expected to slide into the hole comes
	/// from above for 0, the right for 1, the left for 2 and below for 3.
	/// </summary>
	[Theory]
	[InlineData(0, 1, 0, 1, 1)]
	[InlineData(1, 1, 1, 2, 1)]
	[InlineData(2, 1, 1, 0, 1)]
	[InlineData(3, 1, 1, 1, 0)]
	public void BlocksFallAlongTheGravityIntoTheHole(int option, int holeX, int holeY, int fromX, int fromY)
	{
		var m = Board(3, 3);
		m.ChangeMove(option);
		// For option 0 the hole is (1,0) and the mover comes from (1,1), the cell above it.
		if (option == 0) { holeY = 0; fromY = 1; }
		Block mover = Match3.Map[fromX, fromY];
		// Faller on the hole's block followed by MakeNewTiles must leave mover in the hole and no
		// cell empty.
		Match3.Map[holeX, holeY].Faller();
		m.MakeNewTiles();
		Assert.Same(mover, Match3.Map[holeX, holeY]);
		Assert.All(Match3.Map.Cast<Block>(), b => Assert.True(b));
	}

	[Fact]
	public void BombBreaksItsRadius()
	{
		// BombRadius (3, 0) with NoCombo reaches along the row only. Breaking at (1,1) marks all
		// four cells of row 1 but not the block above the bomb.
		var bombPrefab = Levels.BlockPrefab("BombH");
		bombPrefab.GetComponent<Block>().NoCombo = true;
		bombPrefab.GetComponent<Block>().BombRadius = new Vector2Int(3, 0);
		var m = Board(4, 3);
		Block bomb = Levels.Put(bombPrefab, 1, 1);
		Block above = Match3.Map[1, 2];
		Block[] row = Enumerable.Range(0, 4).Select(x => Match3.Map[x, 1]).ToArray();
		m.CheckTiles(new Vector2Int(1, 1), true, 1);
		Assert.All(row, b => Assert.NotEqual("", b.fallMode));
		Assert.Equal("", above.fallMode);
	}

	[Fact]
	public void LockerHoldsItsBlockAndBreaksFromBlocksBrokenNearIt()
	{
		World.Start();
		Levels.Hero();
		Match3.QUESTNUM = 1;
		// The locker at (1,1) with HP 2 must stop its block from being selected and keep it and
		// the block above from falling. Each block broken beside it takes one HP, and at 0 the
		// locker is removed and the Lock task of 1 wins the level.
		var level = Levels.Level(3, 3, new[] { red, blue }, ("Lock", 1));
		var locker = World.Part(level, "Lock", typeof(BoxCollider2D), typeof(Locker)).GetComponent<Locker>();
		locker.Place = new Vector2Int(1, 1);
		locker.HP = 2;
		var m = Levels.Play(level);
		Block held = Match3.Map[1, 1], above = Match3.Map[1, 2];
		Assert.True(Match3.LockMap[1, 1]);

		World.Click(held.gameObject);
		Assert.Equal(0, Selected());
		Levels.Put(blue, 1, 0);
		m.CheckTiles(new Vector2Int(1, 0), false, 1);
		m.NextStep();
		Assert.Same(held, Match3.Map[1, 1]);
		Assert.Same(above, Match3.Map[1, 2]);
		World.Frames();
		Assert.Equal(1, Match3.LockMap[1, 1].HP);

		Levels.Put(blue, 0, 1);
		m.CheckTiles(new Vector2Int(0, 1), false, 1);
		World.Frames();
		Assert.Null(Match3.LockMap[1, 1]);
		Assert.Equal("win", Match3.ResultMode);
	}

	[Fact]
	public void GoalsCountDownAndTheBossIsHitByFlyingBlocks()
	{
		World.Start();
		Levels.Hero();
		Match3.QUESTNUM = 1;
		// A toEvent block is expected to fly to the boss when broken, put its animator in hurt and
		// count toward the (Boss) task.
		var toBoss = Levels.BlockPrefab("Blue", 0);
		toBoss.GetComponent<Block>().FallMode = "toEvent";
		var level = Levels.Level(3, 3, new[] { red, toBoss }, ("Red", 2), ("(Boss)", 1));
		var boss = World.Part(level, "Boss", typeof(Animator));
		level.GetComponent<Match3>().TaskBoss = boss;
		level.GetComponent<Match3>().TaskBossAnim = boss.GetComponent<Animator>();
		var m = Levels.Play(level);
		// Two Red decrements meet the Red task of 2, and the unknown Green changes nothing. The
		// level still stays open until the boss task is met.
		m.TaskMinus("Red", 1);
		m.TaskMinus("Green", 1);
		m.TaskMinus("Red", 1);
		Assert.Equal("", Match3.ResultMode);

		Levels.Put(toBoss, 0, 0);
		m.CheckTiles(new Vector2Int(0, 0), true, 1);
		World.Frames(50);
		Assert.Equal("hurt", m.TaskBossAnim.state);
		Assert.Equal("win", Match3.ResultMode);
		Assert.Equal("close", Match3.Curtains.state);
	}

	[Fact]
	public void LowEnergyLosesTheLevel()
	{
		// With 5 Energy, breaking one block ends the level in energy mode with the tired curtain,
		// and Quest stays 0 after closing.
		var m = Board(3, 3);
		Game.I["Quest"] = 0;
		Match3.QUESTNUM = 1;
		HeroFX.Energy = 5;
		Levels.Put(blue, 1, 1);
		World.Frames(80);
		World.Click(Match3.Map[1, 1].gameObject);
		World.Click(Match3.Map[1, 1].gameObject);
		Assert.Equal("energy", Match3.ResultMode);
		Assert.Equal("close", Match3.Curtains.state);
		Assert.Equal("tired", m.GetComponentsInChildren<Curtains>()[0].rend.sprite.name);
		World.Frames(110);
		Assert.False(m);
		Assert.Equal(0, Game.I["Quest"]);
	}

	[Fact]
	public void FoeHurtsTheHeroToDeath()
	{
		// A foe with AI hurt and Attack 2 is expected to hurt the hero over steps, from 15 HP down
		// to 0, ending in dead with the lose curtain.
		var foe = Levels.BlockPrefab("Wolf", 0);
		foe.GetComponent<Block>().Type = "foe";
		foe.GetComponent<Block>().AI = "hurt";
		foe.GetComponent<Block>().Attack = 2;
		var m = Board(3, 3);
		Lib.other["StrikeFX"] = World.Prefab("StrikeFX");
		Block wolf = Levels.Put(foe, 2, 2);
		World.Frames();
		HeroFX.HP = 15;
		m.NextStep();
		m.NextStep();
		Assert.Equal("hurt", wolf.fallMode);
		World.Frames(60);
		Assert.Equal(0, HeroFX.HP);
		Assert.Equal("dead", Match3.ResultMode);
		Assert.Equal("lose", m.GetComponentsInChildren<Curtains>()[0].rend.sprite.name);
	}
}
