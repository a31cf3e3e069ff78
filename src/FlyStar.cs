/*
 * A star that jumps to a random free cell of the Match3 grid at each step and must be tapped
 * MaxTouch times to complete; after that, each tap on it pays GoldBonus gold. Init must run first,
 * because it sets trans, rend and the text that Update, StepWork and ReColor use. StepWork picks
 * the next cell and refreshes the counter, and TouchWork counts a tap only when it hits the
 * current cell. Update eases position and scale only while no menu is open.
 */
using UnityEngine;
using System.Collections.Generic;

using TMPro;

public class FlyStar : MonoBehaviour
{
	public int ID = 1;
	public int Touch;
	public int MaxTouch = 5;
	public int GoldBonus = 1;
	public Vector3 Offset = new Vector3(-0.5F, -0.5F, -0.1F);
	Transform trans;
	Vector2 offset;
	[HideInInspector]
	public int isComplete;
	[HideInInspector]
	public bool isSelected;
	[HideInInspector]
	public Vector2Int Place;
	[HideInInspector]
	public SpriteRenderer rend;
	[HideInInspector]
	public TMP_Text textMesh;
	public GameObject PartsFX;
	public Sprite WinSprite;
	bool isTouched;

	public void Init()
	{
		if(!Match3.it)
		{
			Destroy(gameObject);
			return;
		}
		textMesh = transform.Find("Text").GetComponent<TMP_Text>();
		rend = GetComponent<SpriteRenderer>();
		ReColor();
		// Scales the tap count by the level's StarMult, e.g. 5 × 2 × 0.6 = 6; a result of zero or
		// less becomes 1.
		MaxTouch = Mathf.CeilToInt(MaxTouch * Match3.it.StarMult * 0.6F);
		if (MaxTouch <= 0)
		{
			MaxTouch = 1;
		}
		trans = transform;
		initScale = trans.localScale;
		// Shifts grid indices so the grid is centred; with Size.x 8 the x shift is 3.5 plus both
		// offsets.
		offset = new Vector2(Match3.it.Size.x * 0.5F - 0.5F + Match3.it.Offset.x + Offset.x, Match3.it.Size.y * 0.5F - 0.5F + Match3.it.Offset.y + Offset.y);

		// An off-grid placeholder, so the row and column exclusion in FindEmptySector rules out no
		// real cell on the first pick.
		Place = new Vector2Int(-100,-100);
		StepWork();

		// A Lerp factor of 1 snaps the star straight to its first cell; Update then eases it at
		// Game.delta × 0.2.
		RePosition(1);
	}

	void Update()
	{
		if (Game.Menus.Count > 0) return;
		RePosition(Game.delta*0.2F);
		SelectWork();
	}

	void RePosition(float _speed)
	{
		Vector3 _SR = new Vector3(Place.x - offset.x, Place.y - offset.y, -1.5F+Offset.z);
		trans.localPosition = Vector3.Lerp(trans.localPosition, _SR, _speed);
	}

	public void StepWork()
	{
		Place = FindEmptySector();
		isSelected = false;
		if (isTouched)
		{
			isTouched = false;
		}

		Touch = Mathf.Clamp(Touch, 0, MaxTouch);
		// The counter shows the taps left, e.g. MaxTouch 6 with Touch 2 shows 4; it is blank
		// before any tap and shows ! once complete.
		if (Touch <= 0) { textMesh.text = string.Empty; }
		else if (isComplete <= 0) { textMesh.text = string.Empty + (MaxTouch - Touch); }
		else { textMesh.text = "!"; }


		ReColor();
	}

	public void TouchWork(Vector2Int _place)
	{
		// Taps on any other cell are ignored, so the caller can pass every tapped cell to every
		// star.
		if (Place != _place) return;
		Touch++;
		isTouched = true;
		Touch = Mathf.Clamp(Touch, 0, MaxTouch);

		if(isComplete<=0)
		{
			if (MaxTouch == Touch)
			{
				CompleteInit();
				Touch = 1;

				// When Star1, Star2 and Star4 are all complete, the all-stars message is shown;
				// otherwise the message keyed by this object's name.
				if(Match3.it.Star1.isComplete == 1 && Match3.it.Star2.isComplete == 1 && Match3.it.Star4.isComplete == 1)
				{
					Message.it.Run(Lang.T("StarAll"));
				}
				else
				{
					Message.it.Run(Lang.T(gameObject.name));
				}
					

				Game.it.CreateText(Lang.T("Open Star"), trans.position + new Vector3(0, 0, -3), new Color(0.0F, 1, 0.75F, 1), Random.Range(-5, 5), 0.35F);
			}
		}
		else
		{
			Game.it.CreateText("+"+GoldBonus+" "+Lang.T("Gold"), trans.position + new Vector3(0, 0, -3), new Color(1, 0.9F, 0, 0.75F), Random.Range(-5, 5), 0.25F);
			// Gold goes both to the running total and to the per-level GetGold tally.
			HeroFX.GetGold+=GoldBonus;
			HeroFX.Gold +=GoldBonus;
			Game.Last = Instantiate(PartsFX);
			Game.Last.transform.position = trans.position + new Vector3(0,0,-2);
		}
	}

	Vector2Int FindEmptySector()
	{
		List<Vector2Int> _Free = new List<Vector2Int>();

		for (int x = 0; x < Match3.it.Size.x; x++)
		{
			for (int y = 0; y < Match3.it.Size.y; y++)
			{
				if (Match3.LockMap[x, y] == null)
				{
					// Skips every cell sharing a row or a column with the current place, so the
					// star leaves both its row and its column; if no cell qualifies, it stays
					// where it is.
					if (Place.x != x && Place.y != y)
					_Free.Add(new Vector2Int(x, y));
				}
			}
		}
		
		if (_Free.Count <= 0) _Free.Add(Place);
		
		if(_Free.Count>0)
		return _Free[Random.Range(0, _Free.Count)];

		return Vector2Int.zero;
	}

	void ReColor(float _manual = 0)
	{
		Color C = rend.color;
		if (_manual <= 0.001F)
		{
			// Touched stars are drawn more opaque (0.9) than untouched ones (0.7); a manual alpha
			// above 0.001 overrides both.
			if (Touch != 0) { C.a = 0.9F; }
			else { C.a = 0.7F; }
		}
		else
		{
			C.a = _manual;
		}
		rend.color = C;
	}

	public void CompleteInit()
	{
		isComplete = 1;
		if (WinSprite) rend.sprite = WinSprite; 
		textMesh.text = "!";
		// After completion one tap fills the counter, so each further hit goes to the gold branch
		// of TouchWork.
		MaxTouch = 1;
		Touch = MaxTouch;
	}

	Vector3 initScale;

	public void SelectWork()
	{
		if (isSelected)
		{
			// Eases toward 1.2× the initial scale while selected and 0.9× otherwise.
			trans.localScale = Vector3.Lerp(trans.localScale,initScale * 1.2F,Game.delta*0.15F);
		}
		else
		{
			trans.localScale = Vector3.Lerp(trans.localScale,initScale*0.9F,Game.delta*0.15F);
		}
	}
}
