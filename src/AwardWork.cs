/*
 * Tracks which achievements the player has earned and unlocks new ones. About every 0.1 seconds,
 * unless Match3.it is set or a menu is open, each unearned award is tested against a threshold
 * chosen by its GameObject name. On success the award is marked, stored in the static
 * CurrentAward, and the "AwardMessage" menu is opened. Earned flags persist through Saver under
 * profile-based keys, and GetArray feeds the award objects to a MenuList.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardWork : MonoBehaviour
{
	public GameObject[] Awards;
	/// <summary>
	/// Parallel to Awards by index: 1 means earned, 0 means not yet.
	/// </summary>
	public int[] AwardsCheck;
	/// <summary>
	/// Awards flagged here are only evaluated when Game.it.CE_GAME is true.
	/// </summary>
	public bool[] AwardsForCE;
	public static GameObject CurrentAward;
	private float oldTime;
	public Vector3 AwardMenuOffset;

	public void Init()
	{
	}

	void Update()
	{
		if (Match3.it)
			return;

		// Throttle: oldTime is pushed 0.1 seconds ahead after each run.
		if(Time.unscaledTime > oldTime) {
			oldTime = Time.time + 0.1f;
			Events();
		}
	}

	/// <summary>
	/// Keys are index-based, so profile "A" and index 3 give "AAW3"; reordering Awards shifts which
	/// saved flag each award loads.
	/// </summary>
	public void SaveIt(string name)
	{
		for(int i = 0; i < Awards.Length; i++)
			Saver.SetInt(name + "AW" + i, AwardsCheck[i]);
	}

	public void LoadIt(string name)
	{
		for(int i = 0; i < Awards.Length; i++)
			AwardsCheck[i] = Saver.GetInt(name + "AW" + i);
	}

	public void ResetIt()
	{
		for(int i = 0; i < Awards.Length; i++)
			AwardsCheck[i] = 0;
	}

	/// <summary>
	/// Returns 0 both for unearned awards and for names not in Awards.
	/// </summary>
	public int GetAward(string _name)
	{
		for(int i = 0; i < Awards.Length; i++) {
			if(Awards[i].name == _name)
				return AwardsCheck[i];
		}

		return 0;
	}

	void Events()
	{
		const int max = 21;

		for(int i = 0; i < Awards.Length; i++) {

			// Checked on every iteration, so evaluation stops as soon as any menu is open.
			if(Game.Menus.Count > 0)
				return;

			if(AwardsCheck[i] > 0)
				continue;
			if(AwardsForCE[i] && !Game.it.CE_GAME)
				continue;

			string aw = Awards[i].name;
			bool wow = false;

			HeroFX.GetAllStars();

			switch(aw) {
				case "awUltra":
					if(HeroFX.AllStars >= 200)
						wow = true;
					break;
				case "awAll":
					if(HeroFX.AllStars >= 150)
						wow = true;
					break;
				case "awCloth1":
					// Requires exactly 21 items in the container, not at least 21.
					if(Data.it.GetContainerCount("Foots") == max)
						wow = true;
					break;
				case "awCloth2":
					if(Data.it.GetContainerCount("Legs") == max)
						wow = true;
					break;
				case "awCloth3":
					if(Data.it.GetContainerCount("Body") == max)
						wow = true;
					break;
				case "awCloth4":
					if(Data.it.GetContainerCount("Head") == max)
						wow = true;
					break;
				case "awGold1":
				case "awGold2":
				case "awGold3":
				case "awGold4":
				case "awGold5":
				case "awGold6":
					// For example, "awGold3" needs Gold of at least 15000.
					if(HeroFX.Gold >= GetFactor(aw))
						wow = true;
					break;
				case "awLevel1":
				case "awLevel2":
				case "awLevel3":
				case "awLevel4":
				case "awLevel5":
				case "awLevel6":
					if(Game.I["Quest"] >= GetFactor(aw))
						wow = true;
					break;
				case "awRang1":
				case "awRang2":
				case "awRang3":
				case "awRang4":
				case "awRang5":
				case "awRang6":
					if(HeroFX.Rang >= GetFactor(aw))
						wow = true;
					break;
			}

			if(wow) {
				
				AwardsCheck[i] = 1;
				CurrentAward = Awards[i];
				Game.it.OpenMenu("AwardMessage", null, string.Empty, true, null);
			}
		}
	}

	public int GetFactor(string _name)
	{
		switch(_name) {
			case "awGold1":
				return 5000;
			case "awGold2":
				return 10000;
			case "awGold3":
				return 15000;
			case "awGold4":
				return 20000;
			case "awGold5":
				return 25000;
			case "awGold6":
				return 30000;

			case "awLevel1":
				return 30;
			case "awLevel2":
				return 60;
			case "awLevel3":
				return 90;
			case "awLevel4":
				return 120;
			case "awLevel5":
				return 150;
			case "awLevel6":
				return 200;

			case "awRang1":
				return 15;
			case "awRang2":
				return 30;
			case "awRang3":
				return 45;
			case "awRang4":
				return 60;
			case "awRang5":
				return 75;
			case "awRang6":
				return 100;
		}

		// Names without a threshold get 0.
		return 0;
	}

	public string GetText(string _name)
	{
		_name = Lang.T(_name);

		return _name;
	}

	public void GetArray(MenuList ML)
	{
		// "award" mode lays out the first 20 awards in 5 columns. "awardCE" lays out entries 20 to
		// 23 in one column, so Awards needs at least 24 entries. LastNames is allocated with null
		// entries.
		if(ML.Mode == "award") {
			Options(ML, 5);

			int g = 20;
			MenuList.LastArray = new string[g];
			MenuList.LastNames = new string[g];
			ML.MenuObject = new GameObject[g];

			for(int i = 0; i < g; i++) {
				MenuList.LastArray[i] = Awards[i].name;
				ML.MenuObject[i] = Awards[i];
			}
		}

		if(ML.Mode == "awardCE") {
			Options(ML, 1);

			int g = 4;
			MenuList.LastArray = new string[g];
			MenuList.LastNames = new string[g];
			ML.MenuObject = new GameObject[g];

			for(int i = 0; i < g; i++) {
				MenuList.LastArray[i] = Awards[i + 20].name;
				ML.MenuObject[i] = Awards[i + 20];
			}
		}
	}

	void Options(MenuList ML, int _sizeX)
	{
		ML.Size.x = _sizeX;

		// Each call adds the offset to the current position again.
		if(AwardMenuOffset != Vector3.zero) {
			Vector3 off = ML.transform.localPosition;
			off += AwardMenuOffset;
			ML.transform.localPosition = off;
		}
	}

}
