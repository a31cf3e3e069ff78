/*
 * A shop item with a group and a price. Buying takes the hero's gold and either adds this object's
 * name to its group's container or, in a colour shop, applies this renderer's colour to the hero.
 * It can also move its child parts onto a body and destroy them later.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothControl : MonoBehaviour
{
	public string Group;
	public int Price = 100;
	[Header("Where each child part goes, under the body")]
	public string[] ChildsPlace;
	List<GameObject> childs = new List<GameObject>();

	public string GetPrice()
	{
		return string.Empty + Price + " " + Lang.T("Gold");
	}

	public void ChildsSet(Transform par)
	{
		List<Transform> parts = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) parts.Add(transform.GetChild(i));
		// Child i goes to ChildsPlace[i]; leftover children or places, and places not found, are
		// skipped.
		for (int i = 0; i < parts.Count && i < ChildsPlace.Length; i++)
		{
			Transform place = par.Find(ChildsPlace[i]);
			if (!place) continue;
			Vector3 pos = parts[i].localPosition;
			// The local position is kept across the reparent, so each part sits at the same offset
			// from its new place.
			parts[i].parent = place;
			parts[i].localPosition = pos;
			childs.Add(parts[i].gameObject);
		}
	}

	public void DeleteChilds()
	{
		foreach (GameObject g in childs) if (g) DestroyImmediate(g);
		childs.Clear();
	}

	public void BuyIt(Button btn)
	{
		if (btn && btn.MASTER && btn.MASTER.Mode == "shopColor")
		{
			BuyColor(GetComponent<SpriteRenderer>().color);
			return;
		}
		Container container = Data.it.GetContainerData(Group);
		if (!container) return;
		// An item already owned is refused before any gold is taken.
		if (container.CheckItem(gameObject.name))
		{
			Game.PlaySFX(Lib.SFX("Menu Clap2"));
			Message.it.Run(Lang.T("You have it already!"));
			return;
		}
		if (!Pay()) return;
		container.AddItem(gameObject.name);
	}

	void BuyColor(Color color)
	{
		if (!Pay()) return;
		Customizer cust = HeroFX.it.GetComponent<Customizer>();
		// For example, group Hair with colour (1, 0.5, 0) sends "Hair/100/50/0".
		cust.ColorOne(Group + "/" + Mathf.RoundToInt(color.r * 100) + "/" + Mathf.RoundToInt(color.g * 100) + "/" + Mathf.RoundToInt(color.b * 100));
	}

	bool Pay()
	{
		if (HeroFX.Gold < Price)
		{
			Game.PlaySFX(Lib.SFX("Menu Clap2"));
			Message.it.Run(Lang.T("Not enough gold!"));
			return false;
		}
		HeroFX.Gold -= Price;
		Game.PlaySFX(Lib.SFX("Menu Clap2"));
		return true;
	}
}
