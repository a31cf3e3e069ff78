/*
 * Runs one piece of a match-3 board. Each piece places itself from its grid cell in Match3 and
 * eases toward that cell every fixed step. It handles clicks, drag-to-swap, hover tips and
 * turn-based AI. A confirmed click goes through Match3.it.CheckTiles and NextStep, and then
 * charges or awards energy and experience. A broken piece may spawn a bonus or loot block in the
 * grid, then enters a fall mode that FixedUpdate animates until fallTimer runs out and the object
 * is destroyed. Static fields such as PreDrag, DragBlock, MakeChange, LastPlace and DroppedHere
 * are shared by every piece to coordinate one drag and one click's drops. SetPlace must run before
 * Init, because Init positions the piece from Place and creates the cursor children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Block : MonoBehaviour
{
	/// <summary>
	/// Compared with "foe" and "lair" in this class. Start multiplies a foe's Attack by 10, and
	/// TipsText lists its stats.
	/// </summary>
	public string Type = "object";
	public string SFX = "Block";
	/// <summary>
	/// CheckHit subtracts the hit power from this. BreakIt runs as soon as the value is zero or
	/// below.
	/// </summary>
	public int HP = 1;
	/// <summary>
	/// When false, CheckAction skips damage and breaks the piece at once.
	/// </summary>
	public bool HitByClick = true;
	public float Chance = 100;
	public float PartsMulty = 1;
	public Vector2 PartsSprayer = new Vector2(0.5f, 0.5f);
	[TextArea(3, 5)]
	public string INFO = string.Empty;
	[Header("Bonuses and Penalties")]
	public bool EnergyMinus = true;
	public int Price = 100;
	
	[HideInInspector]
	public Vector2Int Place; 
	/// <summary>
	/// Cell of the most recently clicked piece. DropBomb spawns a bonus only when the piece
	/// breaking sits on this cell.
	/// </summary>
	public static Vector2Int LastPlace;
	/// <summary>
	/// Set by CreateDropBlock when something spawns on LastPlace, so that DropLoot on the clicked
	/// piece is skipped. Every click resets it to (-1,-1).
	/// </summary>
	public static Vector2Int DroppedHere;
	Vector2 offset;
	[HideInInspector]
	public Transform trans;
	Vector3 startScale; 
	[HideInInspector]
	public float startAngle;
	Transform target;
	SpriteRenderer rend;
	public AnimBlock anim;
	/// <summary>
	/// While positive, FixedUpdate eases localScale toward ScaleMode and counts this down.
	/// SelectFXs and ResetSelectFXs refill it to 10.
	/// </summary>
	float scaleTimer = 10;

	/// <summary>
	/// Piece that was released after a drag. It holds this value until its next Update, and during
	/// that window OnMouseOver on another piece performs the swap.
	/// </summary>
	public static Block MakeChange;
	/// <summary>
	/// Set by OnMouseDown. It becomes DragBlock only after the pointer moves far enough with the
	/// button still held.
	/// </summary>
	public static Block PreDrag;
	public static Block DragBlock;
	public static Vector2 OldMousePos;

	public bool NoCombo;
	public Vector2Int BombRadius;
	public string NeedTool;

	/// <summary>
	/// Mode chosen in the inspector and used by BreakIt. An empty value means the default tumbling
	/// fall from Faller.
	/// </summary>
	public string FallMode;
	[HideInInspector]
	public string fallMode;
	float speed;
	Vector2 Speed;
	Vector3 TurnSpeed;
	/// <summary>
	/// MakeFall sets this to 60 and FixedUpdate decrements it once per step. The piece is destroyed
	/// when it reaches zero.
	/// </summary>
	int fallTimer = 0;
	bool onceFall;
	/// <summary>
	/// Per-step change applied to Gravity. At zero, FixedUpdate instead multiplies Speed by 1.1
	/// each step.
	/// </summary>
	float GravityUp = 0f;
	float Gravity = 0f;

	public string AI;
	[HideInInspector]
	public bool OnAI = false;
	public bool NoExpInCombo;
	public int ExpPlus;
	public int Attack;
	public int GoldBonus;
	bool onceGold;
	/// <summary>
	/// Last Match3.Steps value WorkAI acted on, so the AI acts at most once per board step.
	/// </summary>
	public int Step = 0;
	public GameObject parts;
	public GameObject[] loot;
	bool isHurted;

	[HideInInspector]
	public Vector3 ScaleMode;

	bool clicked;
	public bool Debug;
	bool fallOnce;
	int timeAI;

	/// <summary>
	/// Applies the energy cost of a click from Match3.BlockCount, using en = -(20 - count*10)
	/// clamped to -10..+10. One piece gives -10, two give 0, and three or more give +10. A failed
	/// tool click (NeedTrigger) drops any gain to 0 and subtracts 10 more, so a single piece costs
	/// 20.
	/// </summary>
	public void CheckBonus()
	{
		if (Match3.EscapeTimer > 0) { return; }

		Vector3 pos = Vector3.zero;
		string plus = string.Empty;
		int en = 0;

		if (EnergyMinus == true)
		{
			en = -(20 - Match3.BlockCount * 10);
			// Every negative result collapses to -10. A count of 0 would give -20 here, but it
			// still costs only 10.
			if (en < 0) { en = -10; }
			if (en > +10) { en = +10; }
			if (Match3.NeedTrigger == true)
			{
				if (en > 0) { en = 0; }
				en -= 10;
			}
			if (en < 0) { Game.QuakeStart(35, 35); }

			HeroFX.Energy += en;
			Match3.EnPlus += en;
			// Running out of energy ends the level. EscapeTimer = 100 blocks further clicks and
			// bonuses while the curtains close.
			if (HeroFX.Energy < 0)
			{
				Game.QuakeStart(70, 70);
				Match3.ResultMode = "energy";
				Match3.ResultText = Lang.T("Low Energy!");
				Message.it.Run(Match3.ResultText);
				Match3.EscapeTimer = 100;
				Match3.it.CheckCompleteStars();

				Curtains curt = Match3.Curtains.gameObject.GetComponent<Curtains>();
				curt.ReColor("tired", new Color(1,0.7f,0,1));
				Match3.Curtains.CrossFade("close", 0.02f);

				Game.PlaySFX(Lib.SFX("Fall"));
				HeroFX.Energy = 0;
			}
			else
			{
				HeroFX.Energy = Mathf.Clamp(HeroFX.Energy, 0, HeroFX.MaxEnergy);
				pos = trans.position + new Vector3(0, -0.5f, -1);
				Color col = new Color(1,0.3f,0.1f,1);
				// A gain shows a green "+" prefix and zero shows a yellow "-". A loss shows no
				// prefix, because the number carries its own minus sign.
				if (en >= 0){
					if (en != 0)
					{
						plus = "+";
						col = new Color(0.1f,1,0.2f,1);
					}
					else
					{
						plus = "-";
						col = new Color(0.85f,0.85f,0.25f,1);
					}
				}
				else if (Match3.NeedTrigger == true) { col = new Color(1f,0.05f,0.1f,1); }
				Game.it.CreateText(plus + en +" "+ Lang.T("Energy"), pos, col, Random.Range(-10, 10), 0.45f);
			}
		}
	}

	/// <summary>
	/// Adds combo experience: BlockCount - 2, halved and truncated above 1. Six pieces give 4, then
	/// 2. Three pieces give 1. Two or fewer give nothing. Match3.ExpCount may already hold ExpPlus
	/// from pieces broken by this click, so the popup shows the total.
	/// </summary>
	public void CheckExpBonus()
	{
		int exp = Match3.BlockCount - 2;
		if (exp > 1) { exp = (int)(exp * 0.5f); }
		if (NoExpInCombo == true) { exp = 0; }
		Match3.ExpCount += Mathf.Clamp(exp, 0, 100);

		if (Match3.ExpCount > 0)
		{
			HeroFX.GetEXP += Match3.ExpCount;
			Game.it.CreateText("+" + Match3.ExpCount +" "+ Lang.T("EXP"), trans.position, new Color(1,1,0.1f,1), Random.Range(-10, 10), 0.55f);
		}
	}

	/// <summary>
	/// Prepares a freshly placed piece. It caches components, stores the idle sprite for AI to
	/// restore, parents the piece to the board and creates its cursors.
	/// </summary>
	public void Init()
	{
		trans = transform;
		rend = GetComponent<SpriteRenderer>();
		anim.idle = rend.sprite;
		// Centers the grid on the board. With Size.x = 8 and Offset.x = 0, the offset is 3.5, so
		// cells 0..7 map to x -3.5..3.5.
		offset = new Vector2(Match3.it.Size.x*0.5f - 0.5f + Match3.it.Offset.x,
			Match3.it.Size.y*0.5f - 0.5f + Match3.it.Offset.y);
		trans.parent = Match3.it.transform;
// Starts the piece ten units opposite Match3.Move from its cell, so FixedUpdate slides it in.
trans.localPosition = new Vector2(Place.x-offset.x + (Match3.Move.x*-10), Place.y-offset.y + (Match3.Move.y*-10));
		startScale = trans.localScale;
		ScaleMode = startScale;
		// The piece starts invisible and grows toward ScaleMode while scaleTimer runs.
		trans.localScale = Vector3.zero;
		startAngle = trans.localEulerAngles.z;
		fallMode = string.Empty;
		// Varies the reward by ±10%. For example, 20 becomes 18 to 22 after rounding.
		if (ExpPlus > 0) { ExpPlus = Mathf.RoundToInt(ExpPlus * Random.Range(0.9f, 1.1f)); }

		MaskOn(true);
		CursorsInit();
	}

	/// <summary>
	/// Shows each tutorial menu only once. Every Game.I flag is set to 1 before its menu opens, so
	/// later pieces of the same kind skip it.
	/// </summary>
	void Start()
	{
		if (Type == "foe") { Attack *= 10; }
		if (Game.I["Help"] > 0)
		{
			switch (GetMode)
			{
				case "item":
					if (Game.I["HelpOre"] <= 0)
					{
						Game.I["HelpOre"] = 1;
						Game.it.OpenMenu("HowToPlayMenu12", "DeleteObjs");
					}
					break;
				case "stop":
					if (Game.I["HelpStop"] <= 0)
					{
						Game.I["HelpStop"] = 1;
						Game.it.OpenMenu("HowToPlayMenu17", "DeleteObjs");
					}
					break;
				case "trap":
					if (Game.I["HelpTrap"] <= 0)
					{
						Game.I["HelpTrap"] = 1;
						Game.it.OpenMenu("HowToPlayMenu18", "DeleteObjs");
					}
					break;
			}

			if (Type == "foe")
				if (Match3.it && Match3.QUESTNUM == 3)
					if (Game.I["HelpFoe"] <= 0)
					{
						Game.I["HelpFoe"] = 1;
						Game.it.OpenMenu("HowToPlayMenu8", "DeleteObjs");
				}

			if (AI == "crow")
			{
				if (Game.I["HelpOre"] <= 0)
				{
					Game.I["HelpOre"] = 1;
					Game.it.OpenMenu("HowToPlayMenu12", "DeleteObjs");
				}
			}

			if (Game.isEmpty(NeedTool) == false)
			{
				if (Game.I["HelpTool"] <= 0)
				{
					Game.I["HelpTool"] = 1;
					Game.it.OpenMenu("HowToPlayMenu15", "DeleteObjs");
				}
			}
		}
	}

	/// <summary>
	/// Moves the foe tutorial flag from 1 to 2 on the first foe clicked in quest 3, opening the
	/// follow-up talk.
	/// </summary>
	void CheckDeadHelp()
	{
		if (Game.I["Help"] > 0)
		{
			if (Type == "foe")
			if (Match3.it && Match3.QUESTNUM == 3)
				if (Game.I["HelpFoe"] == 1)
				{
					Game.I["HelpFoe"] = 2;
					Game.it.OpenMenu("TalkMenu", "Train4a2");
				}
		}
	}

	public void SetPlace(Vector2Int place)
	{
		Place = place;
	}

	
	/// <summary>
	/// Drag state machine. PreDrag records where the press began. Moving more than 0.225 world
	/// units with the button held promotes it to DragBlock, and releasing the button turns
	/// DragBlock into MakeChange.
	/// </summary>
	private void Update()
	{
		// Placed before the menu and fall checks, so the collider is restored even when those
		// checks would return early.
		if (MakeChange == this)
		{
			MakeChange = null;
			GetComponent<Collider2D>().enabled = true;
		}

		if (Game.Menus.Count > 0) { return; }
		if (Match3.it == false) { return; }
		if (fallMode != string.Empty) { return; }

		if (PreDrag == this)
			if (DragBlock == false)
			{
				if (Input.GetMouseButtonDown(0))
				{
					OldMousePos = Game.MouseWorld;
				}
				else if (Input.GetMouseButton(0))
					if (Vector2.Distance(Game.MouseWorld, OldMousePos) > 0.225f)
				{
					if (HeroFX.Energy > 0)
					{
						DragBlock = this;
						// Disables this collider while dragging, so OnMouseOver reaches the piece
						// underneath the pointer.
						GetComponent<Collider2D>().enabled = false;
					}
					else
					{
						Game.QuakeStart(70, 50);
						Game.PlaySFX(Lib.SFX("Punch"));
						Message.it.Run(Lang.T("No Energy To Move Blocks!"));
					}
					// Cleared on success and on failure alike. A refused drag needs a fresh press.
					PreDrag = null;
					Match3.it.ResetCursors();
				}
			}

		if (DragBlock == this)
			if (Input.GetMouseButton(0) == false)
			if (DragBlock != null)
			{
				MakeChange = this;
				DragBlock = null;
			}
	}

	/// <summary>
	/// Animates the piece each fixed step. A resting piece eases toward its cell and a dragged one
	/// follows the mouse. A falling piece runs the branch for its fallMode until fallTimer expires.
	/// </summary>
	private void FixedUpdate()
	{
		if (Game.Menus.Count > 0) { return; }
		if (Match3.it == false)
		{
			Destroy(gameObject);
			return;
		}

		if (fallMode == string.Empty)
		{
			TipsText();

			// Depth (x - y) * -0.1 + 1 gives every cell its own z. Cell (0,3) gets 1.3 and cell
			// (3,0) gets 0.7, so overlapping sprites layer consistently.
			Vector3 a = new Vector3(Place.x-offset.x, Place.y-offset.y, (Place.x - Place.y) * -0.1f + 1f);
			if (DragBlock == this)
			{
				trans.position = Vector3.Lerp(trans.position,
				new Vector3(Game.MouseWorld.x, Game.MouseWorld.y + 0.2f, -5), Game.delta*0.25f);
			}
			else
			{
				trans.localPosition = Vector3.Lerp(trans.localPosition, a, Game.delta*0.15f);
			}

			if (scaleTimer > 0){
				scaleTimer -= Game.delta*0.15f;
				trans.localScale = Vector3.Lerp(trans.localScale, ScaleMode, Game.delta*0.2f);
			}
		}

		if (fallMode != string.Empty)
		{
			// Gold is paid once, on the first falling step, and only if the piece was killed (HP
			// at or below zero).
			if (onceGold == false)
			{
				onceGold = true;
				if (HP <= 0)
					if (GoldBonus > 0)
				{
					HeroFX.GetGold += GoldBonus;
					HeroFX.Gold += GoldBonus;
					Game.it.PartsCount(Match3.GoldGO, GoldBonus, trans.position, PartsSprayer * 0.5f);
				}
			}

			fallTimer--;
			if (fallTimer <= 0)
			{
				Destroy(gameObject);
				return;
			}

			switch (fallMode)
			{
				case "toRight":
					trans.position += new Vector3(0.5f,0,0);
					return;
				// Flies toward a point 4.5 units right of the camera while growing to 5x. At
				// fallTimer < 25, which is 35 steps in, it strikes the boss once. Without a boss
				// target it slides off with "toRight".
				case "toEvent":
					if (Match3.it.TaskBoss)
					{
						Vector3 tar = Camera.main.transform.position + new Vector3(4.5f,0,1);
						trans.position = Vector3.MoveTowards(trans.position, new Vector3(tar.x, tar.y, tar.z), Time.fixedDeltaTime*20);
						trans.localScale = Vector3.Lerp(trans.localScale, new Vector3(5,5,1), 4*Time.fixedDeltaTime);
						if (onceFall == false && fallTimer < 25)
		{
			onceFall = true;
			{
				Match3.it.TaskMinus("(Boss)", 1);

				HeroFX.HP -= Attack;
				Game.QuakeStart(70,50);
				Game.PlaySFX(Lib.SFX("Punch"));
				Game.it.CreateText(Lang.T("Cool!"), tar + new Vector3(-5,0,0), new Color(0.1f,0.7f,1,1), Random.Range(-15, 15), 1);
				if (parts != false) { Game.it.Parts(parts, PartsMulty, trans.position, PartsSprayer*2); }
				if (Match3.it.TaskBossAnim)
				{
					Match3.it.TaskBossAnim.Play("hurt");
					Destroy(gameObject);
					return;
				}
			}
		}
					}
					else { fallMode = "toRight"; }
					return;
				// Both modes run toward the hero body. Speed starts at 0.05 and grows 5% per step
				// for "hurt" and 12.5% for "loot". The payoff happens once the piece passes the
				// hero's x position.
				case "hurt":
				case "loot":
					Vector3 posf = trans.position;
		if (onceFall == false)
		if (HeroFX.body != false)
		if (posf.x < HeroFX.body.position.x)
		{
			if (parts != false)
			{
				Game.it.Parts(parts, PartsMulty, trans.position, PartsSprayer*0.5f);
			}

			if (fallMode == "loot")
			{
				HeroFX.anim.Play("jump");
				Destroy(gameObject);
				return;
			}
			else
			{
				// Unity defers Destroy to the end of the frame, so the damage code below still
				// runs.
				Destroy(gameObject);
				if (HeroFX.HP <= 0) { return; }

				Game.QuakeStart(70,50);
				HeroFX.HP -= Attack;
				Match3.HPPlus -= Attack;
				HeroFX.it.oldSteps = -111;
				Game.PlaySFX(Lib.SFX("Punch"));
				Vector3 pos = HeroFX.it.transform.position + new Vector3(0,4.5f + Random.Range(-0.5f, 0.5f),-1);
				Game.it.CreateText("-" + Attack +" "+ Lang.T("Health"), pos, new Color(1,0.1f,0.2f,1), Random.Range(-5, 5), 0.45f);

				// Hero death mirrors the energy-out path in CheckBonus: it sets the result, shows
				// the message, sets EscapeTimer and closes red curtains.
				if (HeroFX.HP <= 0)
				{
					if (Match3.EscapeTimer > 0) { return; }

					HeroFX.anim.Play("dead");
					Game.QuakeStart(70, 70);
					Game.PlaySFX(Lib.SFX("Fall"));
					Match3.ResultMode = "dead";
					Match3.ResultText = Lang.T("Low Health!");
					Message.it.Run(Match3.ResultText);
					Match3.it.CheckCompleteStars();
					Match3.EscapeTimer = 100;
					Curtains curt = Match3.Curtains.gameObject.GetComponent<Curtains>();
					curt.ReColor("lose", new Color(0.9f, 0,0,1));
					Match3.Curtains.CrossFade("close", 0.02f);
					HeroFX.HP = 0;
					return;
				}
				else
				{
					HeroFX.anim.Play("hurt");
					onceFall = true;
				}
			}}
					// Loot eases toward a point just above the hero body, and attacks toward a
					// point just below it.
					if (fallMode == "loot")
					{
						posf.y = Mathf.Lerp(posf.y, HeroFX.body.position.y + 0.25f, Game.delta*0.15f);
						speed *= 1.125f;
					}
					else
					{
						posf.y = Mathf.Lerp(posf.y, HeroFX.body.position.y - 0.25f, Game.delta*0.15f);
						speed *= 1.05f;
					}

					posf.x -= speed;
					trans.position = posf;
					return;
				// Emits particles once, then parks the piece far off-screen until fallTimer
				// destroys it.
				case "get": case "hide":
					if (onceFall == false)
					{
						onceFall = true;
						if (parts != false)
						{
							posf = trans.position + new Vector3(0, 0, 1f);
							Game.it.Parts(parts, PartsMulty, posf, PartsSprayer);
						}
						trans.position = new Vector3(1000,1000,2000);
					}
					return;
				// A piece the player clicked bursts like "get". A piece removed by someone else's
				// combo instead tumbles away in "aaahhh!", which has no case and so falls through
				// to the physics below.
				case "get2":
					if (onceFall == false)
					{
						onceFall = true;
						if (clicked)
						{
							if (parts != false)
							{
								posf = trans.position + new Vector3(0, 0, 1f);
								Game.it.Parts(parts, PartsMulty, posf, PartsSprayer);
								trans.position = new Vector3(1000,1000,2000);
							}
						}
						else
						{
							Speed = new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f));
							TurnSpeed = new Vector3(0,0,Random.Range(-5f,5f));
							GravityUp = 0.01f;
							fallMode = "aaahhh!";
						}
					}
					return;
				// Drifts upward. In its last 20 steps it rises faster with its y scale flattened
				// to zero.
				case "stop":
		if (fallTimer <= +20)
		{
			trans.Translate(Vector3.up * 0.6f * Game.delta);
			posf = trans.localScale;
			posf = new Vector3(posf.x,0,trans.localScale.z);
			trans.localScale = posf;
		}
		trans.Translate(Vector3.up * 0.0150f * Game.delta);

					return;
				// Follows target, the piece that swapped onto it in an "eat" or "crow" move, while
				// shrinking away.
				case "eat":
					if (target != false)
					{
						posf = target.position + new Vector3(0,0,1);
						trans.position = Vector3.Lerp(trans.position, posf, Game.delta*0.1f);
					}
					trans.localScale = Vector3.Lerp(trans.localScale, Vector3.zero, Game.delta*0.03f);
					return;
			}

			// Physics for "fall" and any unlisted mode. Faller starts Speed.y at 0.15–0.185 with
			// GravityUp 0.0025, so Gravity grows more negative every step and turns the arc
			// downward.
			trans.Translate(Speed * Game.delta);
			trans.Rotate(TurnSpeed);
			if (GravityUp != 0){
				Gravity -= GravityUp * Game.delta;
			} else { Speed *= 1.1f; }
			Speed.y += Gravity * Game.delta;
		}
	}

	/// <summary>
	/// Makes this the piece under the cursor, which TipsText and OnMouseUpAsButton read. It is
	/// refused while falling, at negative energy, at zero HP or on a locked cell.
	/// </summary>
	void OnCursorEnter()
	{
		if (fallMode != string.Empty) { return; }
		if (HeroFX.Energy < 0) { return; }
		if (HeroFX.HP <= 0) { return; }
		if (Match3.LockMap[Place.x, Place.y]) { return; }
		Match3.Cursor2Target = this;
	}

	/// <summary>
	/// Completes a drag. When a released piece is waiting in MakeChange, hovering a different piece
	/// swaps their cells and advances the board. It also lifts isBlocksNoClick, which blocks clicks
	/// until the first move.
	/// </summary>
	void OnMouseOver()
	{
		if (Match3.LockMap[Place.x, Place.y]) { return; }
		if (MakeChange)
			if (MakeChange != this)
		{
			Game.isBlocksNoClick = false;
			Match3.it.ChangePlaces(MakeChange.Place, Place);
			Match3.it.JustNext();
		}
	}
	
	/// <summary>
	/// Shows the tooltip only for the piece in Match3.Cursor2Target. Without INFO it builds text
	/// from the tool need, foe stats and the energy flag, and falls back to "Normal Block". With
	/// INFO it uses the translated INFO plus resource and energy notes.
	/// </summary>
	void TipsText()
	{
		if (Match3.Cursor2Target)
		if (trans == Match3.Cursor2Target.transform)
		{
			string str = string.Empty;

			if (INFO == string.Empty){
				if (Game.isEmpty(NeedTool) == false)
				{
					str = str + Lang.T("Hard Block") +
"\n---\n" + Lang.T("Need tool:") + "\n" + Lang.T(NeedTool+"!") + "\n";
				}
				if (Type == "foe")
				{
					str = str + Lang.T("Foe:") + ":\n---\n";
					str = str + Lang.T("Attack") +": "+ Attack + "\n\n";
					str = str + Lang.T("Gold") + ": +" + GoldBonus + "\n";
					str = str + Lang.T("EXP") + ": +" + ExpPlus + "\n";
				}
				if (EnergyMinus == false) { str = str + "---\n" + Lang.T("No Use Energy"); }
				if (Game.isEmpty(str)) { str = str + Lang.T("Normal Block"); }
				Tips.it.Show(str);
			}
			else
			{
				str = Lang.T(INFO);
				print("INFO: " + INFO + " " + str);
				if (GetMode == "item"){
					str = str + "\n---\n" + Lang.T("Is Resource");
				}
				if (EnergyMinus == false) { str = str + "\n---\n" + Lang.T("No Use Energy"); }
				Tips.it.Show(str);
			}
		}
	}

	/// <summary>
	/// Shop tooltip. Game.I keyed by this object's name serves as the owned count, and the price is
	/// rounded up.
	/// </summary>
	public void GetTips(Button _btn = null)
	{
		string str = string.Empty + Lang.T(gameObject.name) + "\n\n";

		float mp = 1;
		if (_btn)
		if (_btn.PressMyContentMode == "SellIt")
		{
			mp = 1;
		}
		str += Lang.T("Price") + ": " + Mathf.CeilToInt(Price * mp) + " " + Lang.T("Gold");

		str += "\n\n" + Lang.T("Count") + ": " + Game.I[gameObject.name];
		Tips.it.Show(str, 0.1f);
	}

	/// <summary>
	/// Sells one unit of the resource named after this object. It refuses at zero owned. Otherwise
	/// it adds the rounded-up price to Gold, decrements the count and shows the new count on the
	/// button.
	/// </summary>
	public void SellIt(Button _btn)
	{
		if (Game.I[gameObject.name] <= 0)
		{
			Game.PlaySFX(Lib.SFX("Menu Clap2"));
			Message.it.Run(Lang.T("You have sold that resource!"));
			return;
		}
		float mp = 1;
		if (_btn)
		if (_btn.PressMyContentMode == "SellIt")
		{
			mp = 1;
		}
		HeroFX.Gold += Mathf.CeilToInt(Price * mp);
		Game.I[gameObject.name] -= 1;
		Game.PlaySFX(Lib.SFX("Menu Clap2"));
		_btn.Text.text = string.Empty + Game.I[gameObject.name];
	}

	void OnMouseDown() { PreDrag = this; }

	/// <summary>
	/// Two-step click. Clicking a piece that is not the current Cursor2Target only selects it and
	/// previews matches through SelectCheckTiles. Clicking it again commits the move.
	/// </summary>
	private void OnMouseUpAsButton()
	{
		if (Game.isBlocksNoClick)
		{
			Message.it.Run(Lang.T("Just try to move any block!"));
			return;
		}
		if (Match3.EscapeTimer > 0) { return; }

		bool part = false;
		if (Match3.Cursor2Target == null) { part = true; }
		if (Match3.Cursor2Target != null && Match3.Cursor2Target.transform != trans) { part = true; }
		if (part == true)
		{
			OnCursorEnter();
			Match3.it.SelectCheckTiles(Place, NoCombo);
			return;
		}

		if (fallMode != string.Empty) { return; }
		if (HeroFX.Energy < 0) { return; }
		if (HeroFX.HP <= 0) { return; }
		if (Match3.LockMap[Place.x, Place.y]) { return; }
		
		Game.PlaySFX(Lib.SFX(SFX), Random.Range(0.8f, 1f), Random.Range(0.8f, 1.2f));
		clicked = true;

		CheckDeadHelp();
		Match3.it.CheckStars(Place);
		// Per-turn counters are zeroed before CheckTiles, so CheckBonus, CheckExpBonus and
		// DropBomb see only this click's results.
		Match3.HPPlus = 0;
		Match3.EnPlus = 0;
		Match3.ExpCount = 0;

		Match3.BlockCount = 0;
		Match3.NeedTrigger = false;
		LastPlace = Place;
		DroppedHere = new Vector2Int(-1, -1);

// A Code component replaces the normal match. Otherwise, a piece needing a tool is hit with power
// 10 if one is owned, consuming one tool. Without the tool it is hit with power 1 and NeedTrigger
// is set, which makes CheckBonus charge extra energy.
Code code = GetComponent<Code>();
if (code){Match3.it.NewFallTest();code.UseIt();}
else if (Game.isEmpty(NeedTool))
{
  click();
}
else if (Game.I[NeedTool] > 0)
		{
			Vector3 pos = trans.position + new Vector3(0, 0.1f, -1);
			Game.it.CreateText("- " + Lang.T(NeedTool + "!"), pos, new Color(0.1f, 0.8f, 0.9f, 1), Random.Range(-10, 10));
			ToolFX(NeedTool);
			Game.I[NeedTool]--;
			click(10);
		}
		else
		{
			Message.it.Run(Lang.T("Need tool:") + " " + Lang.T(NeedTool + "!"));
			Match3.NeedTrigger = true;
			Game.QuakeStart(70, 50);
			Match3.it.NewFallTest();
			click();
		}
	}

	/// <summary>
	/// Runs the match at this cell with the given power, advances the board, then awards combo
	/// experience from the resulting counts.
	/// </summary>
	void click(int pow = 1)
	{
		Match3.it.CheckTiles(Place, NoCombo, pow);
		next();
		CheckExpBonus();
	}
	void next() { Match3.it.NextStep(); }

	public void CheckAction(int pow = 1)
	{
		if (HitByClick){
			CheckHit(pow);
		}else{
			BreakIt();
		}
	}

	/// <summary>
	/// Board-step hook. AI runs only while the piece rests in the grid.
	/// </summary>
	public void CheckStep()
	{
		if (fallMode != string.Empty) { return; }
		WorkAI();
	}

	/// <summary>
	/// Sprite choice runs in order. "hurted" applies first, then "hurt" at HP ≥ 2, "hurt3" at HP ≥
	/// 3 and "hurt2" at exactly 1. For example, HP 3 ends on hurt3. At HP ≤ 0 the crush sprite
	/// shows and the piece breaks. Otherwise it puffs particles at 20% of PartsMulty.
	/// </summary>
	public void CheckHit(int hp)
	{
		HP -= hp; isHurted = true;
		if (anim.hurted) { rend.sprite = anim.hurted; }
		if (HP >= 2){if (anim.hurt) { rend.sprite = anim.hurt; }}
		if (HP >= 3){if (anim.hurt3) { rend.sprite = anim.hurt3; }}
		if (HP == 1){if (anim.hurt2) { rend.sprite = anim.hurt2; }}
		if (Debug == true){print("^^^^^^^^^^^^ Debug: HP " + HP);}
		if (HP <= 0)
		{
			if (Debug == true){print("^^^^^^^^^^^^ Debug: ok1");}
			if (anim.crush) { rend.sprite = anim.crush; }
			if (HitByClick == false){
				if (Debug == true){print("^^^^^^^^^^^^ Debug: ok2");}
				// A piece broken directly rather than by clicks always uses the default tumble,
				// whatever mode the inspector set.
				FallMode = string.Empty;
			}
			BreakIt();
		}
		else
		{
			if (Debug == true){print("^^^^^^^^^^^^ Debug: ok3");}
			Vector3 fx = trans.position + new Vector3(0, 0, -1f);
			Game.it.Parts(parts, PartsMulty*0.2f, fx, PartsSprayer * 0.5f);
		}
	}

	/// <summary>
	/// Counts the piece off its task, except the boss, which "toEvent" counts itself. DropBomb runs
	/// before DropLoot: a bonus spawned on LastPlace sets DroppedHere, which then suppresses loot
	/// on the clicked cell.
	/// </summary>
	void BreakIt()
	{
		if (Match3.it)
			if (gameObject.name != "(Boss)")
		{
			Match3.it.TaskMinus(gameObject.name, 1);
		}
		DropBomb();
		DropLoot(Place.x, Place.y);
		if (Game.isEmpty(FallMode))
		{
			Faller();
		} else { MakeFall(FallMode); }
	}

	public void Faller() { MakeFall("fall", new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(0.15f, 0.185f)), Random.Range(-15f, 15f), 0.0025f); }

	/// <summary>
	/// Reads and clears the bomb radius, so each bomb reports its area only once.
	/// </summary>
	public Vector2Int CheckBomb()
	{
		Vector2Int bomb = BombRadius;
		BombRadius = Vector2Int.zero;
		return bomb;
	}

	/// <summary>
	/// Falls without granting experience. AI-driven falls use this.
	/// </summary>
	public void NewFall(string txt)
	{
		ExpPlus = 0;
		MakeFall(txt);
	}

	/// <summary>
	/// Takes the piece out of the grid, at most once. The sprite mask stays on only for a "fall"
	/// with no spin. The piece stops taking clicks and moves 1.5 units forward in z. Its ExpPlus is
	/// added to this turn's experience.
	/// </summary>
	public void MakeFall(string fm, Vector2 sp = default(Vector2), float trn = 0, float gr = 0)
	{
		if (fallOnce == true) { return; }
		if (fm == "fall" && trn == 0){}
		else { MaskOn(false); }
		fallOnce = true;
		speed = 0.05f;

		GetComponent<Collider2D>().enabled = false;
		// Clears the cell only if it still points here, because a swap may already have put
		// another piece there.
		if (Match3.Map[Place.x, Place.y] == this){Match3.Map[Place.x, Place.y] = null;}
		fallMode = fm;
		if (fallMode == "toEvent")
		{
			Vector3 ang = trans.localEulerAngles;
			ang.z -= 45;
			trans.localEulerAngles = ang;
		}
		Speed = sp;
		TurnSpeed = new Vector3(0,0,trn);
		GravityUp = gr;

		fallTimer = 60;
		trans.Translate(new Vector3(0, 0, -1.5f));

		if (ExpPlus > 0) { Match3.ExpCount += ExpPlus; }
	}

	/// <summary>
	/// Spawns the Resources prefab named "fx_" plus the tool name, just in front of this piece.
	/// </summary>
	void ToolFX(string name)
	{
		name = "fx_" + name;
		Game.Last = Instantiate(Resources.Load(name) as GameObject);
		Vector3 fx = new Vector3(0, 0.1f, -1.5f);
		Game.Last.transform.localPosition = trans.position + fx;
	}

	/// <summary>
	/// Runs this piece's behavior once per board step. Step updates before the AI checks, so pieces
	/// without AI stay in sync too.
	/// </summary>
	void WorkAI()
	{
		if (Step == Match3.Steps) { return; }
		Step = Match3.Steps;

		if (Game.isEmpty(AI)) { return; }
		if (OnAI == false) { return; }

		Vector2Int a = new Vector2Int();

		switch (AI)
		{
			// A hurt lair makes up to six tries at a random neighbour, with clamping at edges. The
			// first try that lands on a cell other than its own, and that does not hold a foe or
			// lair, ends the loop. An unlocked occupant is knocked down and loot drops on that
			// cell.
			case "lair":
				if (isHurted) {
				for (int i = 0; i <= 5; i++)
				{
					a = Place + new Vector2Int(Random.Range(-1,2), Random.Range(-1,2));
					a.x = Mathf.Clamp(a.x, 0, Match3.it.Size.x - 1);
					a.y = Mathf.Clamp(a.y, 0, Match3.it.Size.y - 1);
					if (a == Place) { continue; }

		if (Match3.LockMap[a.x, a.y] == false)
		if (Match3.Map[a.x, a.y]) {
						if (Match3.Map[a.x, a.y].Type == "foe") { continue; }
						if (Match3.Map[a.x, a.y].Type == "lair") { continue; }
						Match3.Map[a.x, a.y].Faller();
					}
					DropLoot(a.x, a.y);
					break;
				}}
				break;
			case "teleport":
				Match3.it.ChangePlaces(Place, new Vector2Int(
					Random.Range(0, Match3.it.Size.x),
					Random.Range(0, Match3.it.Size.y)));
				break;
			case "eat":
			// Tries up to five times to step one cell. x shifts by -1..1, and y shifts only if x
			// did not change. The offset accumulates between tries. "eat" marks the displaced
			// piece so its "eat" fall follows this one.
			case "move":
				if (Match3.it.timeStop <= 0)
				{
					a = Place;
					if (anim.charge) { rend.sprite = anim.charge; }
					for (int i = 0; i < 5; i++)
					{
						a.x += Random.Range(-1, 2);
						if (a == Place) { a.y += Random.Range(-1, 2); }
						a.x = Mathf.Clamp(a.x, 0, Match3.it.Size.x - 1);
						a.y = Mathf.Clamp(a.y, 0, Match3.it.Size.y - 1);
						if (a != Place) { break; }
						print("OTHER TRYING: " + i);
					}

					if (a == Place) { return; }
					if (AI == "eat"){
						if (Match3.Map[a.x, a.y]) { Match3.Map[a.x, a.y].target = trans; }
						Match3.it.ChangePlaces(Place, a, true);
					}
					else {
						Match3.it.ChangePlaces(Place, a);
					}
				}
				break;
			// Charges for one step, then each later step grabs a random unlocked "item" piece by
			// swapping onto it. The charge count resets only after a target is found.
			case "crow":
				if (Match3.it.timeStop <= 0)
				{
					timeAI++;
					if (timeAI == 1){
						if (anim.charge) { rend.sprite = anim.charge; }
					}
					if (timeAI > 1)
					{
						Block b2 = AttackOnBlock("item");
						if (b2)
						{
							b2.target = trans;
							Match3.it.DoNotFallThatBlock(this);
							Match3.it.ChangePlaces(Place, b2.Place, true);
							timeAI = 0;
							if (anim.idle) { rend.sprite = anim.idle; }
						}
					}
				}
				break;
			// Charges for one step, then leaps at the hero in "hurt" mode with a strike effect,
			// moved just in front of the camera.
			case "hurt":
				if (Match3.it.timeStop <= 0)
				{
					if (Match3.LockMap[Place.x, Place.y] == true) { return; }
					timeAI++;
					if (timeAI == 1){
						if (anim.charge) { rend.sprite = anim.charge; }
					}
					if (timeAI > 1)
					{
						Match3.it.DoNotFallThatBlock(this);
						NewFall("hurt");
						Game.Last = Instantiate(Lib.OTHER("StrikeFX"));
						Game.Last.transform.parent = trans;
						Game.Last.transform.localPosition = new Vector3(0, 0, 0.1f);
						Vector3 pos = trans.position;
						pos.z = Camera.main.transform.position.z + 1.5f;
						trans.position = pos;
					}
				}
				break;
			// Teleports to a random cell every step and, after charging, leaps at the hero like
			// "hurt".
			case "hurtTele":
				if (Match3.it.timeStop <= 0)
				{
					Match3.it.ChangePlaces(Place, new Vector2Int(
					Random.Range(0, Match3.it.Size.x),
					Random.Range(0, Match3.it.Size.y)));
					timeAI++;
					if (timeAI == 1){
						if (anim.charge) { rend.sprite = anim.charge; }
					}
					if (timeAI > 1)
					{
						Match3.it.DoNotFallThatBlock(this);
						NewFall("hurt");
					}
				}
				break;
		}
	}

	/// <summary>
	/// Spawns one random entry of loot at (x, y) if the cell is on the board. Null entries, and a
	/// cell that already received a drop this click, are skipped.
	/// </summary>
	public void DropLoot(int x, int y) {
		if (loot.Length > 0) {
			if (x < 0 || x >= Match3.it.Size.x || y < 0 || y >= Match3.it.Size.y) { return; }
			if (Place != DroppedHere)
			{
				int rnd = Random.Range(0, loot.Length);
				if (loot[rnd]) {
					CreateDropBlock(loot[rnd], x, y);
				}
			}
		}
	}
	/// <summary>
	/// Only the clicked piece spawns bonuses. A one-piece click may spawn Health (HP ≤ 10) or
	/// Energy (energy ≤ 5) if none is on the board; 2–4 pieces use thresholds of 30. Otherwise 3
	/// pieces give a gravity piece, 4 a line bomb, 5–6 a 3x3 bomb and 7+ BombAll.
	/// </summary>
	public void DropBomb()
	{
		if (Match3.it && Match3.it.NoGenerateBomb) { return; }
		if (LastPlace != Place){
			return;
		}
		GameObject b = null;
		if (Match3.BlockCount == 1)
		{
			if (HeroFX.HP <= 10)
			if (Match3.it.FindBlock("Health") == false) { b = Lib.OTHER("Health"); }
			if (HeroFX.Energy <= 5)
			if (Match3.it.FindBlock("Energy") == false) { b = Lib.OTHER("Energy"); }
			if (b != null) { CreateDropBlock(b, LastPlace.x, LastPlace.y); return; }
		}
		if (Match3.BlockCount >= 2 && Match3.BlockCount < 5)
		{
			if (HeroFX.HP <= 30)
			if (Match3.it.FindBlock("Health") == false) { b = Lib.OTHER("Health"); }
			if (HeroFX.Energy <= 30)
			if (Match3.it.FindBlock("Energy") == false) { b = Lib.OTHER("Energy"); }
			if (b != null) { CreateDropBlock(b, LastPlace.x, LastPlace.y); return; }
		}
		if (Match3.BlockCount == 3) {
			b = GenerateRightGravity();
		}
		if (Match3.BlockCount == 4) {
			// Random.Range(0,100) returns 0–99, so the horizontal bomb comes up 49 times in 100.
			if (Random.Range(0, 100) > 50) { b = Lib.OTHER("BombH"); }
			else { b = Lib.OTHER("BombV"); }
		}
		if (Match3.BlockCount == 5 || Match3.BlockCount == 6) { b = Lib.OTHER("Bomb3x3"); }
		if (Match3.BlockCount >= 7) { b = Lib.OTHER("BombAll"); }
		if (b)
		{
			CreateDropBlock(b, LastPlace.x, LastPlace.y);
		}
	}

	/// <summary>
	/// Picks one of four gravity pieces. It switches to the opposite direction when Match3.Move
	/// already has the same sign on that axis.
	/// </summary>
	GameObject GenerateRightGravity()
	{
		GameObject b = null;
		switch (Random.Range(0, 100) % 4)
		{
			case 0: b = Lib.OTHER("GravityD");
							if (Match3.Move.y < 0) { b = Lib.OTHER("GravityUp"); }
							break;
			case 1: b = Lib.OTHER("GravityL");
							if (Match3.Move.x < 0) { b = Lib.OTHER("GravityR"); }
							break;
			case 2: b = Lib.OTHER("GravityR");
							if (Match3.Move.x > 0) { b = Lib.OTHER("GravityL"); }
							break;
			case 3: b = Lib.OTHER("GravityUp");
							if (Match3.Move.y > 0) { b = Lib.OTHER("GravityD"); }
							break;
		}
		return b;
	}

	/// <summary>
	/// Rolls the chance from TestOtherChance. With gen 30, a roll in 0.1–99.9 passes about 30% of
	/// the time. The new piece is registered in Map and initialized, then moved onto this piece so
	/// it grows from here and eases to its cell.
	/// </summary>
	void CreateDropBlock(GameObject obj, int x, int y)
	{
		float gen = Match3.it.TestOtherChance(obj, 100);
		if (Random.Range(0.1f, 99.9f) > gen) { return; }

if (LastPlace.x == x && LastPlace.y == y) {
  DroppedHere = LastPlace;
}

		Match3.Choosed[x,y] = 0;
		Game.Last = Instantiate(obj);
		Game.Last.name = obj.name;
		Match3.Map[x,y] = Game.Last.GetComponent<Block>();
		Match3.Map[x,y].SetPlace(new Vector2Int(x, y));
		Match3.Map[x,y].Init();
Game.Last.transform.position = transform.position + new Vector3(0,0,-1.5f);
	}

	/// <summary>
	/// Collects every unlocked piece whose GetMode matches and returns one at random, or null when
	/// none match.
	/// </summary>
	public Block AttackOnBlock(string str)
	{
		List<Block> arr = new List<Block>();
		for (int x = 0; x < Match3.it.Size.x; x++)
		{
			for (int y = 0; y < Match3.it.Size.y; y++)
			{
			if (Match3.LockMap[x, y] == false)
			if (Match3.Map[x, y])
			if (Match3.Map[x, y].GetMode == str)
				{
					arr.Add(Match3.Map[x, y]);
				}
			}
		}
		if (arr.Count > 0) { return arr[Random.Range(0, arr.Count)]; }
		return null;
	}

	/// <summary>
	/// Applies a collected piece's effect. It works only for "get" or "get2" modes and returns true
	/// only for resources. hp and en add 30, clamped to their maximum. A trap kills every unlocked
	/// foe on the board. gravity and stop pass GetOption to Match3.
	/// </summary>
	public bool CheckGetItem()
	{
		if (FallMode != "get" && FallMode != "get2") { return false; }

		switch (GetMode)
		{
			case "hp":
				HeroFX.HP += 30;
				HeroFX.HP = Mathf.Clamp(HeroFX.HP, 0, HeroFX.MaxHP);
				Game.it.CreateText("+" + 3 + " " + Lang.T("Health"),
				trans.position + new Vector3(0,0,-3), new Color(1,0.4f,0.8f,1), Random.Range(-10, 10), 0.42f);
				break;
			case "en":
				HeroFX.Energy += 30;
				HeroFX.Energy = Mathf.Clamp(HeroFX.Energy, 0, HeroFX.MaxEnergy);
				Game.it.CreateText("+" + 3 + " " + Lang.T("Energy"),
				trans.position + new Vector3(0,0,-3), new Color(0.1f,1,0.2f,1), Random.Range(-10, 10), 0.42f);
				break;
			case "item":
				if (Match3.BlockCount <= 1)
				{ Message.it.Run("+ " + Lang.T(gameObject.name)); }
				else
				{ Message.it.Run("+ " + Lang.T(gameObject.name) +
				" ( x"+Match3.BlockCount+" )"); }
				GetItem(gameObject.name, Match3.BlockCount);
				return true;
			case "trap":
				Game.it.CreateText(Lang.T("Trap!"), trans.position + new Vector3(0,1,0),
				new Color(1,0.25f,0.1f,1), Random.Range(-10, 10), 1);
				Game.QuakeStart(70, 50);
				for (int i = 0; i < Match3.it.Size.x; i++)
				{for (int x = 0; x < Match3.it.Size.y; x++)
				{
					if (Match3.LockMap[i, x] == false)
					if (Match3.Map[i,x])
					if (Match3.Map[i,x].Type == "foe"){
						if (Match3.it)
						{
							Match3.it.TaskMinus(Match3.Map[i,x].gameObject.name, 1);
						}
						Game.it.Parts(parts, PartsMulty, Match3.Map[i,x].transform.position, PartsSprayer*0.5f);
						Match3.Map[i,x].HP = 0;
						Match3.Map[i,x].Faller();
					}
				}}
				break;
			case "gravity":
				Game.QuakeStart(50, 50);
				Match3.it.ChangeMove(GetOption);
				break;
			case "stop":
				Game.it.CreateText(Lang.T("Wait!"), trans.position,
				new Color(1f,1f,0f,1), Random.Range(-10, 10), 1);
				Game.QuakeStart(50, 50);
				Match3.it.StopTime(GetOption);
				if (HeroFX.Energy > HeroFX.MaxEnergy) { HeroFX.Energy = HeroFX.MaxEnergy; }
				break;
		}

		return false;
	}

	/// <summary>
	/// Adds to an existing entry with the same id, or appends a new one, so each resource appears
	/// once in the tally.
	/// </summary>
	void GetItem(string txt, int num)
	{
		for (int i = 0; i < HeroFX.GetItems.Count; i++)
		{
			if (HeroFX.GetItems[i].id == txt)
			{
				HeroFX.GetItems[i].num += num;
				return;
			}
		}
		IdNum it = new IdNum();
		it.id = txt;
		it.num = num;
		HeroFX.GetItems.Add(it);
	}

	/// <summary>
	/// When the direction arrow points at this piece, it is moved to the first piece with the same
	/// name, scanning columns by x, then y.
	/// </summary>
	private void OnDestroy()
	{
		if (Direction.targetBlock == transform)
		{
			for (int x = 0; x < Match3.it.Size.x; x++)
			{for (int y = 0; y < Match3.it.Size.y; y++)
			{
				if (Match3.Map[x, y])
					if (Match3.Map[x, y].gameObject.name == gameObject.name)
				{
					Direction.targetBlock = Match3.Map[x, y].transform;
					return;
				}
			}}
		}
	}

	/// <summary>
	/// Applies to this piece and every child sprite. Masking keeps resting pieces inside the board,
	/// and turning it off lets falling pieces show outside it.
	/// </summary>
	public void MaskOn(bool _on)
	{
		SpriteRenderer[] re = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer r in re)
		{
			if (_on) { r.maskInteraction = SpriteMaskInteraction.VisibleInsideMask; }
			else { r.maskInteraction = SpriteMaskInteraction.None; }
		}
	}

	[HeaderAttribute("Get Options?")]
	public string GetMode;
	public int GetOption;

	bool ToCheckProgress;

	[HideInInspector]
	public GameObject Cursor;
	[HideInInspector]
	public SpriteRenderer CursorRend;
	[HideInInspector]
	public GameObject CursorHelp;

	/// <summary>
	/// Creates the hidden selection cursor at z -1 and, when the level asks for it, a help cursor
	/// at -1.5. ResetSelectFXs needs Cursor to exist.
	/// </summary>
	public void CursorsInit()
	{
		Cursor = Instantiate(Resources.Load("(Cursor)")) as GameObject;
		CursorRend = Cursor.GetComponent<SpriteRenderer>();
		Cursor.transform.parent = transform;
		Cursor.transform.localPosition = new Vector3(0, 0, -1);
		Cursor.transform.localScale = new Vector3(1, 1, 1);
		Cursor.SetActive(false);
		if (Match3.it.FORCursorHelp)
		{
		CursorHelp = Instantiate(Resources.Load("(CursorHelp)")) as GameObject;
		CursorHelp.transform.parent = transform;
		CursorHelp.transform.localPosition = new Vector3(0, 0, -1.5f);
		CursorHelp.transform.localScale = new Vector3(1, 1, 1);
		CursorHelp.SetActive(false);
		}
	}

	/// <summary>
	/// Undoes SelectFXs. It restores the target scale and the starting angle, hides the cursor and
	/// restarts the scale easing.
	/// </summary>
	public void ResetSelectFXs()
	{
		ScaleMode = startScale;
		trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y, startAngle);
		Cursor.SetActive(false);
		scaleTimer = 10;
	}

	/// <summary>
	/// Raises the target scale by 0.1, or 0.3 for the main selection. A start scale of 1 becomes
	/// 1.3, and FixedUpdate then eases toward it.
	/// </summary>
	public void SelectFXs(bool _isMain) {
		Vector3 plus = new Vector3(0.1f, 0.1f, 0f);
		if (_isMain) plus *= 3;
		ScaleMode = startScale + plus;
		scaleTimer = 10;
	}

}
