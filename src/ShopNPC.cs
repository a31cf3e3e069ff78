/*
 * Fills the menu's shared static arrays for ML.Mode, LastArray with item names and LastNames with
 * matching labels. "sell" lists goods whose Game.I count is above zero, labelled with that count.
 * "shop" lists every good with its price. "shopColor" repeats the first good once per color and
 * fills ML.ColorList. Options resizes and shifts the menu first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopNPC : MonoBehaviour
{
	public GameObject[] goods;
	public bool isColorShop;

	public Color[] colors;
	public int ForceSizeX;
	public Vector3 Offset;

	void Start()
	{
		
	}

	void Update()
	{
		
	}


	public void GetArray(MenuList ML)
	{
		if(ML.Mode == "sell")
		{
			int length = goods.Length;
			List<string> owned = new List<string>();
			for(int i=0; i < length; i++)
			{
				string itemName = goods[i].name;

				if(Game.I[itemName] > 0){
					owned.Add(itemName);
				}
			}

			Options(ML);


			// With nothing owned, the arrays keep whatever the previous call left.
			if(owned.Count > 0)
			{
				length = owned.Count;
				MenuList.LastArray = new string[length];
				MenuList.LastNames = new string[length];
				for(int i=0; i < length; i++)
				{
					MenuList.LastArray[i] = owned[i];
					string name = string.Empty+Game.I[owned[i]];
					MenuList.LastNames[i] = name;
				}
			}
		}

		if(ML.Mode == "shop")
		{
			if(isColorShop)
			{
				return;
			}

			Options(ML);

			int length = goods.Length;
			MenuList.LastArray = new string[length];
			MenuList.LastNames = new string[length];
			for(int i=0; i < MenuList.LastArray.Length; i++)
			{
				MenuList.LastArray[i] = goods[i].name;
				string name = "none";
				if(Lib.obj.ContainsKey(goods[i].name))
				{
					ItemUse IU = goods[i].GetComponent<ItemUse>();
					if(IU)
					{
						if(IU.Count > 1)
						{
							// Count 5 and Price 20 give "(+5)", a line break, then "20" and the
							// translated gold word.
							name = "(+"+IU.Count+") \n"+IU.Price+" "+Lang.T("Gold");
						}
						else
						{
							name = IU.Price + " " + Lang.T("Gold");
						}
					}

					// A ClothControl price replaces any ItemUse label set above.
					ClothControl CC = goods[i].GetComponent<ClothControl>();
					if(CC)
					{
						name = CC.GetPrice();
					}
				}
				MenuList.LastNames[i] = name;
			}
		}

		if(ML.Mode == "shopColor")
		{
			if(!isColorShop)
			{
				return;
			}

			Options(ML);

			int length = colors.Length;
			MenuList.LastArray = new string[length];
			MenuList.LastNames = new string[length];
			ML.ColorList = new Color[length];
			for(int i=0; i < MenuList.LastArray.Length; i++)
			{
				// Every entry shares goods[0]'s name, so goods needs at least one item, and
				// entries differ only by their color index.
				MenuList.LastArray[i] = goods[0].name;
				ML.ColorList[i] = colors[i];
				string name = "none";
				ClothControl CC = goods[0].GetComponent<ClothControl>();
				if(CC)
				{
					name = CC.GetPrice();
				}
				MenuList.LastNames[i] = name;
			}
		}
		
	}

	void Options(MenuList ML)
	{
		if(ForceSizeX > 0)
		{
			ML.Size.x = ForceSizeX;
		}

		// The offset is added to the current position, so each call moves the menu again.
		if(Offset != Vector3.zero)
		{
			Vector3 Off = ML.transform.localPosition;
			Off += Offset;
			ML.transform.localPosition = Off;
		}
	}
	

}
