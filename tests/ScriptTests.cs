/*
 * Checks the Code script language. A script is a list of comma-separated commands, and each "void
 * name" entry opens the handler for an event. Script gives the prefab a renderer and a collider so
 * it can be clicked, and fills ObjectLib, which scripts reach as lib!N. Results are read back from
 * Game.I and Game.S, which hold $ variables, and from the objects, menus and static flags that
 * commands change.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ScriptTests
{
	/// <summary>
	/// The order of lib sets the lib!N indexes that the scripts use.
	/// </summary>
	static GameObject Script(string code, params GameObject[] lib)
	{
		var g = World.Prefab("Script", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Code));
		g.GetComponent<Code>().code = code;
		g.GetComponent<Code>().ObjectLib = lib;
		return g;
	}

	[Fact]
	public void ScriptRunsItsEvents()
	{
		World.Start();
		Levels.Hero();
		Match3.QUESTNUM = 1;
		var level = Levels.Level(3, 1, new[] { Levels.BlockPrefab("Red") }, ("Red", 4));
		// Each event's handler adds 1 to a global of the same name. work copies .stepTask into
		// $work, which is expected to be 4 under the task Red 4.
		string[] events = { "awake", "start", "update", "fixed", "mouse", "use", "press", "useMe", "step", "destroy" };
		var script = Script(string.Join(",", events.Select(e => "void " + e + ",$" + e + " + 1")) + ",void work,$work = .stepTask");
		script.transform.parent = level.transform;
		script.transform.localPosition = new Vector3(0, 3, -1);
		// After Levels.Play with 2, awake and start are expected once and update twice; for fixed,
		// only a count above zero is checked.
		var m = Levels.Play(level, 2);
		var code = m.GetComponentsInChildren<Code>()[0];
		Assert.Equal((1, 1, 2), (Game.I["awake"], Game.I["start"], Game.I["update"]));
		Assert.True(Game.I["fixed"] > 0);
		World.Click(code.gameObject);
		Assert.Equal(1, Game.I["mouse"]);
		// These messages drive the use, press and useMe handlers, and NextStep drives the step
		// handler.
		foreach (var message in new[] { "UseIt", "PressIt", "UseMyContent" }) code.SendMessage(message);
		Assert.Equal((1, 1, 1), (Game.I["use"], Game.I["press"], Game.I["useMe"]));
		m.NextStep();
		Assert.Equal((1, 4), (Game.I["step"], Game.I["work"]));
		Object.Destroy(code.gameObject);
		World.Frames();
		Assert.Equal(1, Game.I["destroy"]);
	}

	[Fact]
	public void VariablesMathsAndBranches()
	{
		World.Start();
		var other = World.Prefab("Other", typeof(Vars));
		Object.Instantiate(other).name = "Other";
		// .a goes 5, 8, 16, so $g becomes 10 and then 5. Other's v is expected to end at 6, which
		// is (0 + 2) * 3. Nine branches add to $ok and none to $bad, and str stores Ann Lee as
		// AnnLee.
		Object.Instantiate(Script(
			"void start,.a = 5,.a + 3,.a * 2,$g = .a - 6,$g / 2,find!Other.v + 2,find!Other.v * 3,$o = find!Other.v" +
			",if $g >= 5,$ok + 1,else,$bad + 1,end" +
			",ifNot $g = 5,$bad + 1,else,$ok + 1,end" +
			",if $g < 5,$bad + 1,if $g = 5,$bad + 1,end,end" +
			",switch $g,case 4,$bad + 1,case 5,$ok + 1,def,$bad + 1,end" +
			",switch $g,case 4,$bad + 1,def,$ok + 1,end" +
			",add int .n 7,add int .n 9,add int $n 3,str $name Ann Lee,if str $name = AnnLee,$ok + 1,end" +
			",text Hello,text2 World,if text = Hello,if text2 != Hello,$ok + 1,end,end" +
			",stepNum + 4,stepNum * 2,if stepNum = 8,$ok + 1,end,$n + .n * 2" +
			",if gameObj find!Other,$ok + 1,end,if tag it = Untagged,$ok + 1,end,if menu,$bad + 1,end" +
			",delay 1,$late + 1,stop,$bad + 1"));
		World.Frames(2);
		Assert.Equal(5, Game.I["g"]);
		Assert.Equal(6, Game.I["o"]);
		Assert.Equal(9, Game.I["ok"]);
		Assert.Equal(0, Game.I["bad"]);
		Assert.Equal(17, Game.I["n"]);
		Assert.Equal("AnnLee", Game.S["name"]);
		// delay holds the rest of the script: $late is still 0 after 2 frames and 1 after 50 more.
		// stop keeps the final $bad from running.
		Assert.Equal(0, Game.I["late"]);
		World.Frames(50);
		Assert.Equal(1, Game.I["late"]);
		Assert.Equal(0, Game.I["bad"]);
	}

	[Fact]
	public void CommandsMakeMoveAndTellObjects()
	{
		World.Start();
		Levels.Hero();
		CoreTests.TalkMenu();
		Lib.sprites["Star"] = new Sprite { name = "Star" };
		var box = World.Prefab("Box", typeof(SpriteRenderer));
		var ball = World.Prefab("Ball", typeof(SpriteRenderer));
		var level = Levels.Level(3, 1, new[] { Levels.BlockPrefab("Red") });
		Match3.QUESTNUM = 1;
		// lib!0 is Box, lib!1 is Ball, lib!2 starts empty and lib!3 is the level; "lib 2 last"
		// stores the newest object in slot 2. The test expects a Ball clone at (4, 3, 0), no Box
		// clone left, and angZ 9000 giving 90 degrees.
		var script = Object.Instantiate(Script(
			"void start,create lib!0 it,parent last it,locPos last 100 200 0,pos+ last 1 0 0,lib 2 last,replace lib!1 lib!2,lib 2 last" +
			",sprite it Star,angZ it 9000,sendInt hero GoldPlus 5,alert Hello,word Hi,quake 70 50,onCam,setJam,SAVE" +
			",if save 0,$saved + 1,end,menu TalkMenu Question,$after + 1,helper lib!3,restart,print done,exitGame" +
			",void mouse,worldmap,level MAP x 0,delete lib!2",
			box, ball, null, level));
		script.transform.position = new Vector3(2, 1, 0);
		// HP is set to 1 so restart can be seen refilling it to MaxHP.
		HeroFX.HP = 1;
		World.Frames(2);
		// The menu command opens TalkMenu with the text Question and pauses the script there.
		// $after stays 0 until the menu closes, and the remaining commands, up to exitGame, run
		// after that.
		Assert.Equal("Question", Game.MENU.transform.Find("Menu/Frame/Text").GetComponent<TMP_Text>().text);
		Assert.Equal(0, Game.I["after"]);
		var made = GameObject.Find("Ball(Clone)");
		Assert.Equal(new Vector3(4, 3, 0), made.transform.position);
		Assert.Null(GameObject.Find("Box(Clone)"));
		Assert.Equal("Star", script.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(90, script.transform.localEulerAngles.z, 3);
		Assert.Equal(5, HeroFX.Gold);
		Assert.Equal("Hello", World.Text<TMP_Text>(Message.it.gameObject).text);
		Assert.Contains(Object.FindObjectsOfType(typeof(TextMeshPro)), t => ((TMP_Text)t).text == "Hi");
		// onCam puts CameraView.view at the script's position, (2, 1, 0).
		Assert.Equal(new Vector3(2, 1, 0), CameraView.view);
		Assert.True(Key.JamAll);
		Assert.Equal(1, Game.I["saved"]);
		Assert.True(Saver.HasKey("S0CharName"));

		Game.it.CloseMenu(0);
		World.Frames(2);
		Assert.Equal(1, Game.I["after"]);
		Assert.True(Match3.it);
		Assert.Equal(HeroFX.MaxHP, HeroFX.HP);
		Assert.True(Application.quitting);

		// The mouse handler goes to the world map, loads MAP and deletes lib!2. The level and the
		// made Ball are then gone and Game.state is fade or load.
		World.Click(script);
		World.Frames(5);
		Assert.False(Match3.it);
		Assert.False(made);
		Assert.Contains(Game.state, new[] { "fade", "load" });
	}
}
