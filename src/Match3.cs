/*
 * Runs one match-3 board in static grids that other scripts read: Map holds blocks, LockMap holds
 * lockers that pin cells, and Choosed marks the selection. Awake resets the shared counters; Start
 * places lockers, then fills every cell. CheckTiles breaks a clicked cell's same-named group,
 * spreads bombs and hits nearby lockers. NextStep ticks blocks and stars, lets blocks fall along
 * Move and refills the holes. TaskMinus counts goals down; the last one calls Win, and when
 * EscapeTimer runs out Result pays out and the board destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3 : MonoBehaviour
{
	public static Match3 it;
	public static Block[,] Map;
	public static Locker[,] LockMap;
	public static int[,] Choosed;
	/// <summary>
	/// Fall direction, down at the start; ChangeMove options 0 to 3 pick down, left, right and up,
	/// and any other option leaves it unchanged.
	/// </summary>
	public static Vector2Int Move;
	public static int BlockCount, ExpCount, HPPlus, EnPlus, Steps;
	public static float EscapeTimer;
	public static bool NeedTrigger;
	public static string ResultMode = string.Empty;
	public static string ResultText = string.Empty;
	public static Block Cursor2Target;
	public static Animator Curtains;
	public static GameObject GoldGO;
	public static string QUESTNAME = "Quest";
	public static int QUESTNUM;

	public Vector2Int Size = new Vector2Int(8, 6);
	public Vector2 Offset;
	public GameObject[] Blocks;
	[Header("Goals: block names and counts")]
	public IdNum[] Tasks;
	public GameObject TaskBoss;
	public Animator TaskBossAnim;
	public FlyStar Star1, Star2, Star4;
	public float StarMult = 1;
	public GameObject GoldParts;
	public bool NoGenerateBomb;
	public bool FORCursorHelp;
	[HideInInspector]
	public int timeStop;

	static readonly Vector2Int[] Sides = { new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1) };
	List<Block> noFall = new List<Block>();
	bool fallTest;

	void Awake()
	{
		it = this;
		Map = new Block[Size.x, Size.y];
		LockMap = new Locker[Size.x, Size.y];
		Choosed = new int[Size.x, Size.y];
		Move = new Vector2Int(0, -1);
		// These statics outlive a board, so each new board resets them.
		BlockCount = ExpCount = HPPlus = EnPlus = Steps = 0;
		EscapeTimer = 0;
		NeedTrigger = false;
		ResultMode = ResultText = string.Empty;
		Cursor2Target = null;
		HeroFX.GetItems = new List<IdNum>();
		HeroFX.GetEXP = 0;
		HeroFX.GetGold = 0;
		GoldGO = GoldParts;
		Curtains[] curt = GetComponentsInChildren<Curtains>();
		if (curt.Length > 0) Match3.Curtains = curt[0].GetComponent<Animator>();
	}

	void Start()
	{
		foreach (Locker l in GetComponentsInChildren<Locker>())
		{
			l.SetPlace(l.Place);
			LockMap[l.Place.x, l.Place.y] = l;
			l.Init();
		}
		for (int x = 0; x < Size.x; x++)
			for (int y = 0; y < Size.y; y++)
				CreateTile(x, y);
		foreach (FlyStar star in Stars()) star.Init();
	}

	void OnDestroy()
	{
		if (it == this) it = null;
	}

	List<FlyStar> Stars()
	{
		List<FlyStar> stars = new List<FlyStar>();
		foreach (FlyStar s in new FlyStar[] { Star1, Star2, Star4 }) if (s) stars.Add(s);
		return stars;
	}

	bool Inside(Vector2Int p)
	{
		return p.x >= 0 && p.y >= 0 && p.x < Size.x && p.y < Size.y;
	}

	void Update()
	{
		// While any menu is open, the board pauses its input, falling and countdown.
		if (Game.Menus.Count > 0) return;
		// Releasing the button where the 2D ray at the mouse hits no collider clears the
		// selection.
		if (Input.GetMouseButtonUp(0) && Physics2D.Raycast(Game.MouseWorld, Vector2.zero, 100f).collider == null) ResetCursors();
	}

	void FixedUpdate()
	{
		if (Game.Menus.Count > 0) return;
		if (fallTest)
		{
			fallTest = false;
			MakeNewTiles();
		}
		if (EscapeTimer > 0)
		{
			// At the default fixed step of 0.02 s, delta is 1 per call, so Win's 100 lasts two
			// seconds.
			EscapeTimer -= Game.delta;
			if (EscapeTimer <= 0) Result();
		}
	}

	//==== Blocks
	public void CreateTile(int x, int y)
	{
		// A block already in the cell is sent falling before the new one replaces it.
		if (Map[x, y]) Map[x, y].Faller();
		GameObject prefab = ChooseBlock();
		if (!prefab) return;
		GameObject go = Instantiate(prefab);
		go.name = prefab.name;
		Block b = go.GetComponent<Block>();
		Choosed[x, y] = 0;
		Map[x, y] = b;
		b.SetPlace(new Vector2Int(x, y));
		b.Init();
		b.OnAI = true;
	}

	GameObject ChooseBlock()
	{
		float total = 0;
		// A weighted pick: chances 1 and 3 give a total of 4. An r of 2.5 leaves 1.5 after the
		// first block and -1.5 after the second, so the second is chosen.
		foreach (GameObject g in Blocks) total += g.GetComponent<Block>().Chance;
		float r = Random.Range(0f, total);
		foreach (GameObject g in Blocks)
		{
			r -= g.GetComponent<Block>().Chance;
			if (r <= 0) return g;
		}
		// Reached only if rounding leaves r above 0; an empty Blocks gives null and no tile.
		return Blocks.Length > 0 ? Blocks[Blocks.Length - 1] : null;
	}

	public void MakeNewTiles()
	{
		Fall();
		for (int x = 0; x < Size.x; x++)
			for (int y = 0; y < Size.y; y++)
				if (!Map[x, y] && !LockMap[x, y]) CreateTile(x, y);
	}

	// Cell i of line l, counted from the side the blocks fall to.
	Vector2Int Cell(int l, int i)
	{
		// For example, with Move up and Size.y 6, i = 0 is y = 5, the top row.
		if (Move.y < 0) return new Vector2Int(l, i);
		if (Move.y > 0) return new Vector2Int(l, Size.y - 1 - i);
		if (Move.x < 0) return new Vector2Int(i, l);
		return new Vector2Int(Size.x - 1 - i, l);
	}

	// The blocks fall along Move into the holes; a locker or a held block stops them.
	void Fall()
	{
		bool vertical = Move.x == 0;
		int lines = vertical ? Size.x : Size.y;
		int len = vertical ? Size.y : Size.x;
		for (int l = 0; l < lines; l++)
		{
			// free is the next index a block may fill. A locker or held block sets it just past
			// itself, so nothing falls through. A line A, empty, B becomes A, B. With a locker, A,
			// L, empty, B has B move to index 2.
			int free = 0;
			for (int i = 0; i < len; i++)
			{
				Vector2Int c = Cell(l, i);
				Block b = Map[c.x, c.y];
				if (LockMap[c.x, c.y] || (b && noFall.Contains(b)))
				{
					free = i + 1;
					continue;
				}
				if (!b) continue;
				if (i != free)
				{
					Vector2Int to = Cell(l, free);
					Map[to.x, to.y] = b;
					Map[c.x, c.y] = null;
					b.SetPlace(to);
				}
				free++;
			}
		}
		// Held blocks are held for one fall only.
		noFall.Clear();
	}

	public void DoNotFallThatBlock(Block b)
	{
		noFall.Add(b);
	}

	public void NewFallTest()
	{
		fallTest = true;
	}

	public bool FindBlock(string name)
	{
		foreach (Block b in Map) if (b && b.gameObject.name == name) return true;
		return false;
	}

	public float TestOtherChance(GameObject obj, float chance)
	{
		Block b = obj.GetComponent<Block>();
		return b ? b.Chance : chance;
	}

	public void ChangeMove(int option)
	{
		switch (option)
		{
			case 0: Move = new Vector2Int(0, -1); break;
			case 1: Move = new Vector2Int(-1, 0); break;
			case 2: Move = new Vector2Int(1, 0); break;
			case 3: Move = new Vector2Int(0, 1); break;
		}
	}

	public void StopTime(int steps)
	{
		timeStop = steps;
	}

	public void ChangePlaces(Vector2Int a, Vector2Int b, bool eat = false)
	{
		// The swap is refused off the board, on a single cell, or where either cell is locked.
		if (!Inside(a) || !Inside(b) || a == b || LockMap[a.x, a.y] || LockMap[b.x, b.y]) return;
		Block A = Map[a.x, a.y];
		Block B = Map[b.x, b.y];
		if (eat && B)
		{
			// With eat, the block at b falls as "eat" and A moves there, leaving a empty.
			B.NewFall("eat");
			B = null;
		}
		Map[a.x, a.y] = B;
		Map[b.x, b.y] = A;
		if (A) A.SetPlace(b);
		if (B) B.SetPlace(a);
	}

	//==== Selection and breaking
	List<Vector2Int> Group(Vector2Int place, bool noCombo)
	{
		List<Vector2Int> group = new List<Vector2Int>();
		Block first = Map[place.x, place.y];
		if (!first) return group;
		group.Add(place);
		if (noCombo) return group;
		// A breadth-first flood fill: the list grows while it is read. It adds each side neighbour
		// that is on the board, unlocked, not NoCombo, has an empty fallMode and has the first
		// block's name. An empty cell gives an empty list.
		for (int n = 0; n < group.Count; n++)
		{
			foreach (Vector2Int d in Sides)
			{
				Vector2Int p = group[n] + d;
				if (!Inside(p) || group.Contains(p) || LockMap[p.x, p.y]) continue;
				Block b = Map[p.x, p.y];
				if (b && !b.NoCombo && b.fallMode == string.Empty && b.gameObject.name == first.gameObject.name) group.Add(p);
			}
		}
		return group;
	}

	void ClearSelection()
	{
		for (int x = 0; x < Size.x; x++)
			for (int y = 0; y < Size.y; y++)
			{
				Choosed[x, y] = 0;
				if (Map[x, y]) Map[x, y].ResetSelectFXs();
			}
		foreach (FlyStar star in Stars()) star.isSelected = false;
	}

	public void ResetCursors()
	{
		ClearSelection();
		Cursor2Target = null;
	}

	public void SelectCheckTiles(Vector2Int place, bool noCombo)
	{
		ClearSelection();
		foreach (Vector2Int p in Group(place, noCombo))
		{
			Choosed[p.x, p.y] = 1;
			Block b = Map[p.x, p.y];
			b.SelectFXs(p == place);
			b.Cursor.SetActive(true);
			foreach (FlyStar star in Stars()) if (star.Place == p) star.isSelected = true;
		}
	}

	public void CheckStars(Vector2Int place)
	{
		foreach (Vector2Int p in Group(place, Map[place.x, place.y] && Map[place.x, place.y].NoCombo))
			foreach (FlyStar star in Stars()) star.TouchWork(p);
	}

	public void CheckTiles(Vector2Int place, bool noCombo, int power)
	{
		Block clicked = Map[place.x, place.y];
		List<Vector2Int> group = Group(place, noCombo);
		// The group's size, counted before any bomb adds to it.
		BlockCount = group.Count;
		List<Vector2Int> broken = new List<Vector2Int>(group);
		bool itemGot = false;
		// broken grows inside this loop, so blocks a bomb adds are handled too and can set off
		// their own bombs.
		for (int n = 0; n < broken.Count; n++)
		{
			Vector2Int p = broken[n];
			Block b = Map[p.x, p.y];
			if (!b) continue;
			// CheckGetItem is asked of blocks only until one returns true.
			if (!itemGot) itemGot = b.CheckGetItem();
			b.CheckAction(power);
			// A block whose fallMode is set after CheckAction gives its bomb's half-size: (1, 1)
			// covers the 3 by 3 square around it, and lockers in that square take an "under" hit.
			Vector2Int bomb = b.fallMode != string.Empty ? b.CheckBomb() : Vector2Int.zero;
			for (int x = p.x - bomb.x; x <= p.x + bomb.x; x++)
				for (int y = p.y - bomb.y; y <= p.y + bomb.y; y++)
				{
					Vector2Int q = new Vector2Int(x, y);
					if (bomb == Vector2Int.zero || !Inside(q) || broken.Contains(q)) continue;
					if (LockMap[x, y]) LockMap[x, y].CrushHP("under");
					else if (Map[x, y]) broken.Add(q);
				}
		}
		foreach (Vector2Int p in broken)
		{
			foreach (Vector2Int d in Sides)
			{
				Vector2Int q = p + d;
				// A locker next to two broken cells is hit twice.
				if (Inside(q) && LockMap[q.x, q.y]) LockMap[q.x, q.y].CrushHP("near");
			}
		}
		if (clicked) clicked.CheckBonus();
		ResetCursors();
	}

	public void NextStep()
	{
		Steps++;
		// StopTime(2) skips the blocks' step checks for the next two steps.
		if (timeStop > 0) timeStop--;
		else
			foreach (Block b in Map) if (b) b.CheckStep();
		foreach (FlyStar star in Stars()) star.StepWork();
		MakeNewTiles();
		int tasksLeft = 0;
		// The sum of the positive counts left over all goals.
		foreach (IdNum task in Tasks) if (task.num > 0) tasksLeft += task.num;
		foreach (Code code in GetComponentsInChildren<Code>())
		{
			code.StepIt();
			code.WorkIt(Steps, tasksLeft);
		}
	}

	public void JustNext()
	{
		BlockCount = 0;
		NextStep();
	}

	//==== Goals and the result
	public void TaskMinus(string name, int n)
	{
		// Goals freeze once a result is set.
		if (ResultMode != string.Empty) return;
		bool left = false, found = false;
		foreach (IdNum task in Tasks)
		{
			if (task.id == name && task.num > 0)
			{
				task.num -= n;
				found = true;
			}
			// left is read after each subtraction, so a win needs this name to match a goal and no
			// goal left above 0. With red 2 and blue 0, TaskMinus("red", 2) wins. A count may go
			// below 0.
			if (task.num > 0) left = true;
		}
		if (found && !left) Win();
	}

	void Win()
	{
		ResultMode = "win";
		ResultText = Lang.T("Level Complete!");
		Message.it.Run(ResultText);
		EscapeTimer = 100;
		CheckCompleteStars();
		Game.PlaySFX(Lib.SFX("Win"));
		if (Curtains)
		{
			Curtains.gameObject.GetComponent<Curtains>().ReColor("win", new Color(0.2f, 0.8f, 0.3f, 1));
			Curtains.CrossFade("close", 0.02f);
		}
	}

	public void CheckCompleteStars()
	{
		Vector3Int old = HeroFX.it.GetStars(QUESTNUM);
		Vector3Int now = new Vector3Int(Star1 ? Star1.isComplete : 0, Star2 ? Star2.isComplete : 0, Star4 ? Star4.isComplete : 0);
		// A star stays once earned: old 1 and now 0 still give 1.
		HeroFX.it.SetStars(QUESTNUM, new Vector3Int(Mathf.Clamp(old.x + now.x, 0, 1), Mathf.Clamp(old.y + now.y, 0, 1), Mathf.Clamp(old.z + now.z, 0, 1)));
		HeroFX.GetAllStars();
	}

	void Result()
	{
		if (ResultMode == "win")
		{
			if (Game.I[QUESTNAME] < QUESTNUM) Game.I[QUESTNAME] = QUESTNUM;
			HeroFX.it.PlusEXP();
			foreach (IdNum item in HeroFX.GetItems) Game.I[item.id] += item.num;
		}
		DeleteIt();
	}

	public void DeleteIt()
	{
		Game.toLastLevelIcon = true;
		if (it == this) it = null;
		Destroy(gameObject);
	}
}
