/*
 * Shows the in-level bar of usable items and keeps each slot's visibility and count text in step
 * with the counts in Game.I. GetArray for the "uses" list must run before Update, because both
 * control methods read MyMenuList and the per-slot caches it creates. The caches store the last
 * shown values, so buttons and the HUD are updated only when something changes.
 */
using UnityEngine;

public class InventoryBar : MonoBehaviour
{
	bool oldOn;

	HUDFX hudFX;
	
	MenuList MyMenuList;

	int[] oldNum;
	bool[] oldShow;
	
	void Awake()
	{
		// oldOn starts true while the HUD starts hidden, so the first frame still passes through
		// the change check.
		oldOn = true;
		hudFX = GetComponent<HUDFX>();
		hudFX.ON(false);
	}

	void Update ()
	{
		OnOffControl();
		SlotsControl();
	}

	void OnOffControl()
	{
		bool _on = false;
		
		if(Match3.it)
		{
			_on = true;
		}
		
		if(Game.Menus.Count>0)
		{
			_on = false;
		}
		
		if(_on)
		{
			// The bar shows only during Match3 with no menu open and with at least one item count
			// above zero.
			bool _loop = false;
			for(int i =0; i < MyMenuList.butt.Length;i++)
			{
				if (Game.I[MyMenuList.butt[i].MyContent.name] > 0)
				{
					_loop = true;
					break;
				}
			}
			_on = _loop;
		}
		
		
		if(_on!=oldOn)
		{
			oldOn = _on;
			hudFX.ON(_on);
		}
	}
	
	void SlotsControl()
	{
		for(int i =0; i < MyMenuList.butt.Length;i++)
		{
			bool _show = false;
			int _val = Game.I[MyMenuList.butt[i].MyContent.name];
			if(_val>0) _show = true;
			// Button calls are made only on a change, using the cached per-slot state.
			if(oldShow[i]!=_show)
			{
				oldShow[i] = _show;
				MyMenuList.butt[i].ContentOn(_show);
			}
		
			if(oldNum[i]!=_val)
			{
				oldNum[i] = _val;
				
				if(_val>0)
				{
					MyMenuList.butt[i].RenameText(string.Empty+_val);
				}
				else
				{
					MyMenuList.butt[i].RenameText(string.Empty);
				}
			}
		}
	}
	
	public void GetArray(MenuList ML)
	{
		if(ML.Mode=="uses")
		{
			MyMenuList = ML;
			
			// The caches have seven entries, matching the seven slot ids below; -111 and true
			// differ from any real first state, so every slot is refreshed on the first pass.
			oldNum = new int[7];
			oldShow = new bool[7];
			
			for(int i = 0; i < oldNum.Length;i++)
			{
				oldNum[i] = -111;
				oldShow[i] = true;
			}
			
			MenuList.LastArray = new string[7];
			MenuList.LastArray[0] = "UseAll";
			MenuList.LastArray[1] = "UseHP";
			MenuList.LastArray[2] = "UseEn";
			MenuList.LastArray[3] = "UseArrow";
			MenuList.LastArray[4] = "UseTrap";
			MenuList.LastArray[5] = "UseChaos";
			MenuList.LastArray[6] = "UseStop";
		}
	}
	
}
