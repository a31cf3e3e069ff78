/*
 * Holds the hero's stats as statics shared across scenes: rank, EXP, HP, energy, gold, the
 * per-level star flags and the tallies gathered during a level. The static methods reset them, or
 * save and load them through Saver under keys built from a name prefix plus the field name. The
 * single instance, reachable through it, drives the HUD each frame. It fills the HP and energy
 * bars, sounds low-stat alarms, shows popups for HP and energy changes after each Match3 step, and
 * handles rank-ups outside Match3. Difficulty in Game.I["Diff"] scales the maximum HP and energy.
 */
using UnityEngine;
using System.Collections.Generic;

using TMPro;

public class HeroFX : MonoBehaviour
{
	public static int Rang = 1;
	public static int EXP = 0;
	public static int HP = 10;
	public static int MaxHP = 10;
	public static int Energy = 10;
	public static int MaxEnergy = 10;
	public static int Gold = 0;
	public static int GetGold = 0;
	public static int GetEXP = 0;
	public static List<IdNum>GetItems = new List<IdNum>();

	public static bool afterLoad = false;

	/// <summary>
	/// The underscore-prefixed statics are not touched anywhere in this class.
	/// </summary>
	public static int _EXP;
	public static int _MaxHP;
	public static int _MaxEnergy;
	public static int _Gold;
	public static string loadedName;
	public static int _Rang = 0;

	public static int AllStars = 0;

	string mode;
	string oldMode;

	public static HeroFX it;
	public static Transform body;

	public string GlobalData;
	public NPC data;

	HUDFX hudFX;

	public static Animator anim;

	[HideInInspector]
	public float oldSteps = -111;


	public GameObject HPAlarm,EnAlarm;
	public GameObject HPPlus;
	public TMP_Text HPPlusText;
	public GameObject EnPlus;
	public TMP_Text EnPlusText;

	public float HPPlusTimer = 0;
	public float EnPlusTimer = 0;


	public Bar2D HPBar;
	public Bar2D EnBar;


	/// <summary>
	/// An impossible difficulty value, so the first DiffText call always sees a change.
	/// </summary>
	int _diff = 4221;



	public static void SetDefaultInit()
	{
		// Rang must be reset before SetMaxHP and SetMaxEnergy, because both formulas read it.
		Rang = 1;
		EXP = 0;
		SetMaxHP();
		SetMaxEnergy();

		HP = MaxHP;
		Energy = MaxEnergy;
		Gold = 0;

		print("&&&&&&&&&&&& RESET STARS");

		// Room for 200 levels, all with no stars.
		Stars = new Vector3Int[200];

		AllStars = 0;

		for(int i = 0; i<Stars.Length;i++)
		{
			Stars[i] = Vector3Int.zero;
		}
	}

	public static void LoadIt(string name)
	{
		loadedName = name;
		Rang = Saver.GetInt(loadedName + "Rang");
		EXP = Saver.GetInt(loadedName + "EXP");
		print("EXP: "+EXP);
		MaxHP = Saver.GetInt(loadedName + "MaxHP");
		// Only the maxima are stored, so a loaded hero starts with full HP and energy.
		HP = MaxHP;
		MaxEnergy = Saver.GetInt(loadedName + "MaxEnergy");
		Energy = MaxEnergy;
		Gold = Saver.GetInt(loadedName + "Gold");

		print("&&&&&&&&&&&& LOAD STARS");

		LoadStars(loadedName);
	}

	public static void SaveIt(string name)
	{
		Saver.SetInt(name + "Rang", Rang);
		Saver.SetInt(name + "EXP", EXP);

		Saver.SetInt(name + "MaxHP", MaxHP);
		Saver.SetInt(name + "MaxEnergy", MaxEnergy);

		print("MaxHP: "+MaxHP);
		print("MaxEnergy: "+MaxEnergy);

		Saver.SetInt(name + "Gold", Gold);

		// Stars are stored as a single string holding one digit per level, written by SaveStars.
		SaveStars(name);
	}

	void Awake()
	{
		it = this;
		body = transform.Find("Body");
		anim = GetComponent<Animator>();


		// DataInit runs before the maxima are set; the maxima use whatever Rang the statics hold
		// at that point, e.g. a value set by LoadIt.
		DataInit();

		SetMaxHP();
		SetMaxEnergy();

		HP = MaxHP;
		Energy = MaxEnergy;
	}

	void DataInit()
	{
		// A non-empty GlobalData fetches shared NPC data and applies it to the Customizer;
		// otherwise an NPC already on this object is used.
		if (!Game.isEmpty(GlobalData))
		{
			data = Data.it.GetNPCData(GlobalData, string.Empty);
			InitCustomizer();
		}
		else
		{
			if (!data)
			{
				data = GetComponent<NPC>();
			}
		}
	}

	void InitCustomizer()
	{
		if (data)
		{
			Customizer cust = GetComponent<Customizer>();
			if (cust != null && cust.Core != null)
			{
				cust.dataType = "NPC";
				cust.dataNPC = data;
				cust.ReInit();
			}
		}
	}


	void Start()
	{
		// Parenting to the main camera keeps the HUD in view as the camera moves.
		transform.parent = Camera.main.transform;
		hudFX = GetComponent<HUDFX>();
	}


	[HideInInspector]
	public Vector3Int CompleteStars;

	void Update()
	{
		// Runs before the menu check, so difficulty changes are tracked even while a menu is open.
		DiffText();
		if (Game.Menus.Count > 0) return;
		CheckEXP();
		ToLastLevelMenu();
		// The bars get HP and energy clamped to 0..max, while the stored values may go outside
		// that range.
		int HP_ = Mathf.Clamp(HP, 0, MaxHP);
		int En_ = Mathf.Clamp(Energy, 0, MaxEnergy);

		HPBar.SetNumbers(string.Empty, HP_, MaxHP);
		EnBar.SetNumbers(string.Empty, En_, MaxEnergy);

		AlertWork();
		AlertPlusWork();
		AlertPlus();
	}

	void ToLastLevelMenu()
	{
		int _next = GetNext();
		// Acts only when no rank-up is pending, so a rank-up menu from CheckEXP comes before the
		// jump to the last level icon.
		if (EXP < _next)
		{
			if (Game.Menus.Count > 0) return;

			if(Game.toLastLevelIcon) Game.it.SAVE();

			if (Game.toLastLevelIcon && Game.LastLevelIcon)
			{
				Game.toLastLevelIcon = false;

				// With LastSubLevelTest at 2 the flag is still cleared and the game saved, but the
				// icon is not pressed.
				if (LastSubLevelTest != 2)
				{
					Button.LastButton = Game.LastLevelIcon;
					Game.LastLevelIcon.SendMessage("PressIt", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Fills MenuList.LastArray for the requesting list: the NPC's items, a slot container's items,
	/// or the items gained, with counts such as "x3" in LastNames.
	/// </summary>
	public void GetArray(MenuList ML)
	{
		if (ML.Mode == "items")
		{
			MenuList.LastArray = new string[data.items.Length];
			for (int i = 0; i < MenuList.LastArray.Length; i++)
			{
				MenuList.LastArray[i] = data.items[i];
			}
		}

		if (ML.Mode == "Head" || ML.Mode == "Body" || ML.Mode == "Legs" || ML.Mode == "Foots")
		{
			Container _container = Data.it.GetContainerData(ML.Mode);
			if (_container)
			{
				MenuList.LastArray = new string[_container.items.Length];
				for (int i = 0; i < MenuList.LastArray.Length; i++)
				{
					MenuList.LastArray[i] = _container.items[i];
				}
			}
		}

		if (ML.Mode == "GetItems")
		{
			MenuList.LastArray = new string[GetItems.Count];
			MenuList.LastNames = new string[GetItems.Count];

			for (int i = 0; i < MenuList.LastArray.Length; i++)
			{
				MenuList.LastArray[i] = GetItems[i].id;
				MenuList.LastNames[i] = "x" + GetItems[i].num;
			}
		}
	}

	public void SetArray(Button btn)
	{
		if (btn.MASTER.Mode == "items")
		{
			// The item array is reallocated only when its length differs from the menu's; a new
			// array then holds null below FirstSlot, because copying starts at FirstSlot.
			if (data.items.Length != btn.MASTER.MenuNames.Length)
			{
				data.items = new string[btn.MASTER.MenuNames.Length];
			}

			for (int i = btn.MASTER.FirstSlot; i < data.items.Length; i++)
			{
				if (btn.MASTER.MenuNames.Length <= i) break;
				data.items[i] = btn.MASTER.MenuNames[i];
			}
		}
	}

	float alertHTimer, alertETimer;

	void AlertWork()
	{
		bool _hp = false;
		bool _en = false;

		// The alarm fires below a quarter of the maximum, e.g. MaxHP 55 means HP 13 or less.
		if (HP < MaxHP * 0.25F)
		{
			// The timer adds Game.delta each frame and plays the sound, then restarts, once it
			// passes 75.
			alertHTimer += Game.delta;
			if (alertHTimer > 75)
			{
				alertHTimer = 0;
				Game.PlaySFX(Lib.SFX("Alarm2"), Random.Range(0.2F, 0.3F), Random.Range(0.85F, 0.9F));
			}
			_hp = true;
		}

		if (Energy < MaxEnergy * 0.25F)
		{
			alertETimer += Game.delta;
			if (alertETimer > 75)
			{
				alertETimer = 0;
				Game.PlaySFX(Lib.SFX("Alarm1"), Random.Range(0.3F, 0.4F), Random.Range(0.9F, 0.95F));
				EnAlarm.SetActive(true);
			}
			_en = true;
		}

		// SetActive is called only on a change, so the alarm objects are not toggled every frame.
		if(HPAlarm.activeSelf!=_hp)
		{
			HPAlarm.SetActive(_hp);
		}
		if (EnAlarm.activeSelf != _en)
		{
			EnAlarm.SetActive(_en);
		}
	}

	void AlertPlus()
	{
		// Outside Match3 both popups are hidden and nothing else runs.
		if (!Match3.it)
		{
			if(HPPlus.activeSelf==true)
			{
				HPPlus.SetActive(false);
			}
			if (EnPlus.activeSelf == true)
			{
				EnPlus.SetActive(false);
			}
			return;
		}

		string ss = string.Empty;

		// Popups refresh only when Match3.Steps changes; oldSteps starts at -111, so the first
		// Match3 frame counts as a change.
		if (Match3.Steps != oldSteps)
		{
			oldSteps = Match3.Steps;

			if (Match3.HPPlus != 0)
			{
				HPPlus.SetActive(true);
				HPPlusTimer = 2;

				HPPlus.transform.localScale = new Vector3(0.75F, 0.75F, 1);

				ss = string.Empty;

				if (Match3.HPPlus > 0)
				{
					ss = "+";
				}

				// Positive values get a leading plus, e.g. "+5"; negative ones already carry their
				// minus sign.
				HPPlusText.text = ss + Match3.HPPlus;

			}
			else
			{
				HPPlus.SetActive(false);
			}

			if (Match3.EnPlus != 0)
			{
				EnPlus.SetActive(true);
				EnPlusTimer = 2;

				EnPlus.transform.localScale = new Vector3(0.75F, 0.75F, 1);

				ss = string.Empty;

				if (Match3.EnPlus > 0)
				{
					ss = "+";
				}

				EnPlusText.text = ss + Match3.EnPlus;
			}
			else
			{
				EnPlus.SetActive(false);
			}
		}
	}

	void AlertPlusWork()
	{
		if (HPPlusTimer > 0)
		{
			HPPlusTimer -= Time.deltaTime;
			// For its last half second a popup shrinks by 15% per frame, then it hides at zero.
			if (HPPlusTimer <= 0.5F)
			{
				HPPlus.transform.localScale *= 0.85F;
			}

			if (HPPlusTimer <= 0)
			{
				HPPlus.SetActive(false);
			}
		}

		if (EnPlusTimer > 0)
		{
			EnPlusTimer -= Time.deltaTime;
			if (EnPlusTimer <= 0.5F)
			{
				EnPlus.transform.localScale *= 0.85F;
			}

			if (EnPlusTimer <= 0)
			{
				EnPlus.SetActive(false);
			}
		}
	}

	void DiffText()
	{
		if (Game.I["Diff"] != _diff)
		{
			_diff = Game.I["Diff"];
			string _d = "Normal";
			if (_diff == -1) _d = "Easy";
			if (_diff == 1) _d = "Hard";
		}
	}

	public void PlusEXP()
	{
		print("PLUS EXP n GOLD!");
		EXP += GetEXP;
	}

	void CheckEXP()
	{
		if (Game.Menus.Count > 0) return;

		if (Match3.it) return;

		int _next = GetNext();

		// Each frame handles at most one rank. Leftover EXP carries over: with Rang 2 (threshold
		// 50) and 60 EXP, Rang becomes 3 and 10 EXP remain.
		if (EXP >= _next)
		{
			EXP -= _next;

			string _txt = string.Empty;

			// The old maxima are kept so the menu text lists only the stats that rose.
			int _useMAXHP = MaxHP;
			int _useMAXEN = MaxEnergy;

			Rang++;
			SetMaxHP();
			SetMaxEnergy();

			HP = MaxHP;
			Energy = MaxEnergy;

			if(_useMAXHP!=MaxHP) _txt += "\n" + Lang.T("HPUp") + " " + MaxHP; 
			if(_useMAXEN!=MaxEnergy) _txt += "\n" + Lang.T("EnUp") + " " + MaxEnergy;

			Game.it.OpenMenu("WinTalkMenu", Lang.T("Rank Up!")+"\n\n"+Lang.T("Rank")+": "+Rang + _txt, null, false);
		}
	}


	public void DiffChange(int _diff)
	{
		Game.I["Diff"] = _diff;
		SetMaxHP();
		SetMaxEnergy();
		HP = MaxHP;
		Energy = MaxEnergy;
	}


	/// <summary>
	/// EXP needed for the next rank, e.g. 75 at Rang 3.
	/// </summary>
	public int GetNext()
	{
		return Rang * 25;
	}

	public void LevelUpForce()
	{
		// Adds exactly one threshold, so CheckEXP ranks the hero up on the next eligible frame.
		EXP += Rang * 25;
	}

	public void LevelUpForce10()
	{
		Rang+=10;
		// EXP equals the new rank's threshold, e.g. Rang 2 becomes 12 with 300 EXP, which CheckEXP
		// then turns into Rang 13.
		EXP = Rang*25;
	}

	public static void ResetHPnEP()
	{
		HP = MaxHP;
		Energy = MaxEnergy;
	}

	public static void SetMaxHP()
	{
		float _diff = 1;

		switch (Game.I["Diff"])
		{
			case -1: _diff = 1.5F; break;
			case 1: _diff = 0.55F; break;
		}

		// Normal at Rang 1: 5.45 × 10 = 54.5, rounded up to 55. Easy gives 82 and Hard 30.
		MaxHP = Mathf.CeilToInt((5+Rang*0.45F) * _diff*10);
	}

	public static void SetMaxEnergy()
	{
		float _diff = 1;

		switch (Game.I["Diff"])
		{
			case -1: _diff = 2.5F; break;
			case 1: _diff = 0.55F; break;
		}

		// Normal at Rang 1: 4.15 × 10 = 41.5, rounded up to 42. Easy gives 104 and Hard 23.
		MaxEnergy = Mathf.CeilToInt((4 + Rang * 0.15F) * _diff * 10);
	}

	public static Vector3Int[] Stars;

	public void SetStars(int level,Vector3Int ids)
	{
		// Levels are numbered from 1 here, so level 1 maps to Stars[0]; numbers past the array are
		// ignored, and GetStars returns zero for them.
		level--;
		if(level<Stars.Length) Stars[level] = ids;
	}

	public Vector3Int GetStars(int level)
	{
		level--;
		Vector3Int _st = new Vector3Int(0, 0, 0);
		if (level < Stars.Length) _st = Stars[level];
		return _st;
	}

	static void SaveStars(string _name)
	{
		string _txt = string.Empty;

		for (int i = 0; i < Stars.Length; i++)
		{
			_txt += string.Empty + ShiftStars(i);
		}

		print(">>>>>>>>>> _stars.Length: "+ _txt.Length +" "+ _txt);

		Saver.SetString(_name+"Stars",_txt);
	}

	public static void LoadStars(string _name)
	{
		string _txt = Saver.GetString(_name + "Stars");
		
		// The array length comes from the saved string, one character per level.
		Stars = new Vector3Int[_txt.Length];

		print(">>>>>>>>>> Stars.Length: " + Stars.Length);

		for (int i = 0; i < Stars.Length; i++)
		{
			Stars[i] = GetShiftStars(string.Empty+_txt[i]);
		}

		GetAllStars();
	}

	public static int ShiftStars(int _num)
	{
		// Packs the three flags into one value: Game.Sign of x counts 1, of y counts 2 and of z
		// counts 4.
		return Game.Sign(Stars[_num].x)+Game.Sign(Stars[_num].y)*2+ Game.Sign(Stars[_num].z)*4;
	}

	public static Vector3Int GetShiftStars(string _txt)
	{
		int _num = Game.ToInt(_txt);
		Vector3Int _rez = Vector3Int.zero;

		// Unpacks the digit by subtracting 4, then 2, then 1. For example, "5" gives z = 1, then
		// the remaining 1 gives x = 1, so the result is (1, 0, 1).
		if(_num>=4)
		{
			_num -= 4;
			_rez.z = 1;
		}
		if (_num >= 2)
		{
			_num -= 2;
			_rez.y = 1;
		}
		if (_num >= 1)
		{
			_num -= 1;
			_rez.x = 1;
		}

		return _rez;
	}

	public static void GetAllStars()
	{
		int _num = 0;
		for(int i =0; i<Stars.Length;i++)
		{
			// Only levels with all three stars count toward AllStars.
			if (Stars[i] == Vector3Int.one) _num++;
		}
		AllStars = _num;
	}

	public void SetAllStars()
	{
		for (int i = 0; i < Stars.Length; i++)
		{
			Stars[i] = Vector3Int.one;
		}
	}

	public void ResetAllStars()
	{
		for (int i = 0; i < Stars.Length; i++)
		{
			Stars[i] = Vector3Int.zero;
		}

		AllStars = 0;
	}


	public void GoldPlus(int _gold)
	{
		Gold+=_gold;
	}

	public void GoldReset()
	{
		Gold=0;
	}

	public void GetResources()
	{
		SetNewResources("Wood");
		SetNewResources("IronOre");
		SetNewResources("Lotos");
		SetNewResources("Crystal");
		SetNewResources("Mushroom");
		SetNewResources("Berry");
		SetNewResources("Flower");
	}

	void SetNewResources(string _name)
	{
		// Each named resource or item count in Game.I is set to 99.
		Game.I[_name] = 99;
	}

	public void CheatAllItems()
	{
		SetNewResources("Axe");
		SetNewResources("Pickaxe");
		SetNewResources("Shovel");

		SetNewResources("UseAll");
		SetNewResources("UseHP");
		SetNewResources("UseEn");
		SetNewResources("UseArrow");
		SetNewResources("UseChaos");
		SetNewResources("UseStop");
		SetNewResources("UseTrap");
	}


	public  static int LastSubLevelTest = 0;

}
