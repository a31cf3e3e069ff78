/*
 * Tests talk dialogs and the cutscene chain by running Code scripts that open menus, then reading
 * Game.MENU and Game.Menus as they change. The dialog prefab comes from CoreTests.TalkMenu, while
 * the choice test builds its own list menu from answering buttons.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DialogTests
{
	[Fact]
	public void TalkShowsTextAndFaceAndClosesByKeyOrClick()
	{
		World.Start();
		CoreTests.TalkMenu();
		var face = World.Prefab("Granny", typeof(Animator));
		var npc = World.Prefab("npc", typeof(Code));
		// The "/" in the talk text becomes a line break, lib!0 picks the face from ObjectLib index
		// 0, and smile is the state set on its animator; the line after talk runs once the dialog
		// closes.
		npc.GetComponent<Code>().code = "void start,talk Hi/there x lib!0 smile,$after + 1";
		npc.GetComponent<Code>().ObjectLib = new[] { face };
		Object.Instantiate(npc);
		World.Frames(2);
		Assert.Equal("Hi\nthere", Game.MENU.transform.Find("Menu/Frame/Text").GetComponent<TMP_Text>().text);
		Assert.Equal("Granny", Talk.TalkFace.name);
		Assert.Equal("smile", Talk.TalkFaceAnimator.state);
		Assert.True(Game.MENU.GetComponent<Talk>().AskMode);
		// Escape is pressed only after 20 frames; it closes the dialog, and the script then raises
		// after to 1.
		World.Frames(20);
		World.Key("escape");
		Assert.Empty(Game.Menus);
		Assert.Equal(1, Game.I["after"]);

		Game.it.OpenMenu("TalkMenu", "Plain");
		World.Frames(20);
		World.Click(new Vector3(5, 5, 0));
		Assert.Empty(Game.Menus);
	}

	[Fact]
	public void TalkOptionsComeFromChoicesAndGiveTheAnswer()
	{
		World.Start();
		var option = World.ButtonPrefab("Option", typeof(TalkButtonNew));
		option.GetComponent<Button>().AlterContent = option;
		option.GetComponent<Button>().PressMyContentMode = "AnswerIt";
		var list = World.Prefab("ChoiceMenu", typeof(MenuList)).GetComponent<MenuList>();
		list.Mode = "talk";
		list.target = "it";
		list.ForceResizeArray = true;
		list.BlankButton = new[] { option };
		Resources.Add("ChoiceMenu", list.gameObject);
		var npc = World.Prefab("npc", typeof(Code));
		// ask+ queues Go, Stay and Run as choices; the next ask opens ChoiceMenu filled with them
		// and empties Game.Choices.
		npc.GetComponent<Code>().code = "void start,ask+ Go Stay Run,ask Where x null null ChoiceMenu,case Stay,$stay + 1,def,$other + 1,end";
		Object.Instantiate(npc);
		World.Frames(3);
		var buttons = Game.MENU.GetComponentsInChildren<Button>();
		Assert.Equal(new[] { "Go", "Stay", "Run" }, buttons.Select(b => World.Text<TMP_Text>(b.gameObject).text));
		Assert.Equal("", Game.Choices);
		World.Click(buttons[1].gameObject);
		World.Frames();
		Assert.Empty(Game.Menus);
		Assert.Equal((1, 0), (Game.I["stay"], Game.I["other"]));

		// With no choices queued, the choice menu closes itself within two frames.
		Game.it.OpenMenu("ChoiceMenu");
		World.Frames(2);
		Assert.False(Game.MENU);
	}

	static readonly string[] cuts = { "Cut1", "Cut2", "Cut3", "CustomizeMenu", "CutEnd", "CutCE1", "CutCE2", "CutCE3", "CutCE4", "OpenCEMessage", "CutEndCE" };

	/// <summary>
	/// Runs a frame, takes the name of the top menu, or null when none is open, and closes all
	/// menus so the next cutscene can open.
	/// </summary>
	static string Next()
	{
		World.Frames();
		string name = Game.MENU ? Game.MENU.name : null;
		Game.it.CloseMenu(0);
		return name;
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CutscenesOpenInTheirOrder(bool ce)
	{
		World.Start(ce);
		foreach (var c in cuts) Resources.Add(c, World.Prefab(c));
		Object.Instantiate(World.Prefab("Cutscenes", typeof(Cutscenes)));
		Assert.Equal(new[] { "Cut1", "Cut2", "Cut3", "CustomizeMenu", null }, Enumerable.Range(0, 5).Select(i => Next()));
		// The end cutscene waits for Quest to reach 150; in the special edition its extra
		// cutscenes follow, and CutEndCE waits for 200.
		Game.I["Quest"] = 150;
		Assert.Equal("CutEnd", Next());
		if (!ce)
		{
			Assert.Null(Next());
			return;
		}
		Assert.Equal(new[] { "CutCE1", "CutCE2", "CutCE3", "CutCE4", "OpenCEMessage", null }, Enumerable.Range(0, 6).Select(i => Next()));
		Game.I["Quest"] = 200;
		Assert.Equal(new[] { "CutEndCE", null }, Enumerable.Range(0, 2).Select(i => Next()));
	}
}
