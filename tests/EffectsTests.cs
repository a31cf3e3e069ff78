/*
 * Tests moving effects: Animer frame playback, turning and scaling, texture scrolling, depth
 * sorting, particle bursts, event animations and deletion by message. Each test instantiates
 * prefabs built with World, then advances time with World.Frames before it reads transforms,
 * renderers and sprites.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EffectsTests
{
	static Sprite[] Frames3 => new[] { "a", "b", "c" }.Select(n => new Sprite { name = n }).ToArray();

	/// <summary>
	/// Builds an Animer over the frames a, b and c at speed 10, starting on frame 0; mode picks the
	/// playback kind, and deleteByEnd destroys it after one pass.
	/// </summary>
	static Animer Animer(int mode, bool deleteByEnd = false)
	{
		var g = World.Prefab("Anim", typeof(SpriteRenderer), typeof(Animer));
		var a = g.GetComponent<Animer>();
		a.AutoPlay = mode;
		a.AutoFrame = 0;
		a.AutoSpeed = 10;
		a.Frames = Frames3;
		a.DeleteByEnd = deleteByEnd;
		return Object.Instantiate(g).GetComponent<Animer>();
	}

	static string Shown(Animer a) => a.GetComponent<SpriteRenderer>().sprite.name;

	[Fact]
	public void AnimerPlaysLoopsPingPongsOrOnce()
	{
		World.Start();
		Animer loop = Animer(1), pong = Animer(2), once = Animer(3, true);
		// After 6 frames all three show b; after 16 the loop has wrapped back to a and the
		// one-pass copy has destroyed itself.
		World.Frames(6);
		Assert.Equal(("b", "b", "b"), (Shown(loop), Shown(pong), Shown(once)));
		World.Frames(10);
		Assert.Equal("a", Shown(loop));
		Assert.False(once);
		World.Frames(5);
		Assert.Equal("b", Shown(pong));
		// PlayIt(false) freezes the current frame, and Anim(-1) hides the renderer.
		loop.PlayIt(false);
		string stopped = Shown(loop);
		World.Frames(3);
		Assert.Equal(stopped, Shown(loop));
		loop.Anim(-1);
		Assert.False(loop.GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void TurnsTexturesSortingAndParts()
	{
		World.Start();
		var root = World.Prefab("Scene");
		World.Part(root, "Turn", typeof(AutoTurn)).GetComponent<AutoTurn>().alwaysTurns = new Vector3(0, 0, 2);
		var wave = World.Part(root, "Wave", typeof(AutoTurn)).GetComponent<AutoTurn>();
		wave.makeTurn = false;
		wave.makeScaleWave = true;
		wave.ScaleWaveSpeed = 1;
		World.Part(root, "Water", typeof(MeshRenderer), typeof(TextureMover));
		World.Part(root, "Sorted", typeof(ReSort));
		World.Part(root, "Sorted/Leaf", typeof(SpriteRenderer));
		var scene = Object.Instantiate(root);
		World.Frames(10);
		// alwaysTurns adds 2 degrees on z in each of the 10 frames, giving 20.
		Assert.Equal(20, scene.transform.Find("Turn").localEulerAngles.z, 3);
		Assert.Equal(1 + Mathf.Sin(Time.unscaledTime), scene.transform.Find("Wave").localScale.x, 3);
		Assert.Equal(new Vector2(0.1f, 0.05f) * Time.time, scene.transform.Find("Water").GetComponent<Renderer>().material.mainTextureOffset);
		var leaf = scene.transform.Find("Sorted/Leaf").GetComponent<SpriteRenderer>();
		// The sorting order falls by 200 per unit of height: 3000 at y 0 and 2600 at y 2.
		Assert.Equal(3000, leaf.sortingOrder);
		scene.transform.Find("Sorted").position = new Vector3(0, 2, 0);
		World.Frames();
		Assert.Equal(2600, leaf.sortingOrder);

		var part = World.Prefab("Spark", typeof(SpriteRenderer), typeof(Part)).GetComponent<Part>();
		part.Counts = new Vector2(4, 4);
		part.ScaleSpeed = Vector2.zero;
		// With count 2 and Counts (4, 4), eight sparks are expected, each within 1 of the origin
		// on x; they outlive 60 frames and are all gone by 75.
		Game.it.Parts(part.gameObject, 2, Vector3.zero, new Vector2(1, 1));
		var sparks = Object.FindObjectsOfType(typeof(Part));
		Assert.Equal(8, sparks.Length);
		Assert.All(sparks, p => Assert.True(Mathf.Abs(((Part)p).transform.position.x) <= 1));
		World.Frames(60);
		Assert.Equal(8, Object.FindObjectsOfType(typeof(Part)).Length);
		World.Frames(15);
		Assert.Empty(Object.FindObjectsOfType(typeof(Part)));
	}

	[Fact]
	public void EventsCurtainsAndDeletionByMessage()
	{
		World.Start();
		var root = World.Prefab("Scene");
		var ev = World.Part(root, "Event", typeof(Animator), typeof(EventFX)).GetComponent<EventFX>();
		ev.EscapeTimer = 2;
		var deleter = World.Part(root, "Deleter", typeof(DeleteObjectsByMessage)).GetComponent<DeleteObjectsByMessage>();
		deleter.Objs = new[] { World.Part(root, "Hint1"), World.Part(root, "Hint2") };
		var scene = Object.Instantiate(root);
		ev = scene.GetComponentsInChildren<EventFX>()[0];
		// InitToRemove plays done and spawns a DONE! text, which Game.Last reaches.
		ev.InitToRemove();
		Assert.Equal("done", ev.GetComponent<Animator>().state);
		Assert.Equal("DONE!", Game.Last.GetComponent<TMPro.TMP_Text>().text);
		ev.PlayAnim("jump");
		Assert.Equal("jump", ev.GetComponent<Animator>().state);
		ev.MakeStep();
		ev.MakeStep();
		// Three steps on a timer of 2 leave it at 0, not -1.
		ev.MakeStep();
		Assert.Equal(0, ev.EscapeTimer);

		// The listed objects are switched off at once and are gone after the next frame.
		scene.transform.Find("Deleter").SendMessage("DeleteObjs");
		Assert.False(scene.transform.Find("Hint1").gameObject.activeSelf);
		World.Frames();
		Assert.Null(scene.transform.Find("Hint2"));
	}
}
