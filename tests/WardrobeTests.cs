/*
 * Tests clothing: buying from a shop, wearing by drag and drop, discarding through a confirm menu,
 * colour shops, script commands sent to the hero, and refused purchases. Cloth registers each item
 * in Lib.obj under its name. DressedHero builds a hero whose CustomTag children are the slots
 * where worn cloth is expected to appear as a ClothControl. Owned items live in Data containers
 * named by group and worn items in Data.it.hero.custom; the tests check these together with the
 * hero's children and SAVE/LOAD.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WardrobeTests
{
	static GameObject Cloth(string name, string group, int price)
	{
		var c = World.Prefab(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ClothControl));
		c.GetComponent<ClothControl>().Group = group;
		c.GetComponent<ClothControl>().Price = price;
		Lib.obj[name] = c;
		return c;
	}

	/// <summary>
	/// Size is the number of blanks when several are given, one per equip slot, and 3 otherwise.
	/// </summary>
	static GameObject ListPrefab(GameObject parent, string name, string mode, string target, params GameObject[] blank)
	{
		var list = World.Part(parent, name).AddComponent<MenuList>();
		list.Mode = mode;
		list.target = target;
		list.Size = new Vector2Int(blank.Length > 1 ? blank.Length : 3, 1);
		list.BlankButton = blank;
		return list.gameObject;
	}

	// The hero wearing what Data's hero NPC says, with a slot under each CustomTag.
	static HeroFX DressedHero()
	{
		var hero = World.Prefab("Hero");
		hero.AddComponent<Customizer>();
		// Hair takes its own colour and the other slots take Skin. So ColorOne Skin tints Body,
		// and the shop dye tints Hair.
		foreach (var (slot, skin) in new[] { ("Hair", "Hair"), ("Head", "Skin"), ("Body", "Skin"), ("Legs", "Skin"), ("Foots", "Skin") })
		{
			var tag = World.Part(hero, "Body/" + slot, typeof(SpriteRenderer), typeof(CustomTag)).GetComponent<CustomTag>();
			tag.Name = slot;
			tag.Skin = skin;
		}
		// Arm is where a worn hat's Sleeve is expected to go.
		World.Part(hero, "Body/Arm");
		return Levels.Hero(hero, "hero");
	}

	static CustomTag Slot(string name) => HeroFX.it.GetComponentsInChildren<CustomTag>().First(t => t.Name == name);

	[Fact]
	public void ClothIsBoughtWornDiscardedAndSaved()
	{
		World.Start();
		CoreTests.TalkMenu();
		Lib.obj["None"] = World.Prefab("None", typeof(SpriteRenderer));
		// Hat1 has a Sleeve child, and ChildsPlace sends it to the hero's Arm when the hat is
		// worn.
		var hat = Cloth("Hat1", "Head", 50);
		World.Part(hat, "Sleeve");
		hat.GetComponent<ClothControl>().ChildsPlace = new[] { "Arm" };
		var dye = Cloth("RedDye", "Hair", 10);
		HeroFX.Gold = 100;
		DressedHero();

		var shopButton = World.ButtonPrefab("ShopSlot");
		shopButton.GetComponent<Button>().PressMyContentMode = "BuyIt";
		var shopMenu = World.Prefab("ShopMenu");
		var shopList = shopMenu.AddComponent<MenuList>();
		shopList.Mode = "shop"; shopList.target = "parent"; shopList.Size = new Vector2Int(2, 1);
		shopList.BlankButton = new[] { shopButton };
		Resources.Add("ShopMenu", shopMenu);
		var shop = World.Prefab("Shop", typeof(ShopNPC), typeof(Code));
		shop.GetComponent<ShopNPC>().goods = new[] { hat };
		// The shop opens ShopMenu on start, passing itself as the last argument. The list then
		// shows its goods priced as 50 Gold.
		shop.GetComponent<Code>().code = "void start,menu ShopMenu x x it";
		shop = Object.Instantiate(shop);
		World.Frames(3);

		var goods = Game.MENU.GetComponentsInChildren<Button>().Where(b => b.MyContent).ToArray();
		Assert.Equal("50 Gold", World.Text<TMP_Text>(goods[0].gameObject).text);
		// Two clicks buy the hat: it goes into the Head container and gold drops from 100 to 50.
		World.Click(goods[0].gameObject);
		World.Click(goods[0].gameObject);
		Assert.Equal(new[] { "Hat1" }, Data.it.GetContainerData("Head").items);
		Assert.Equal(50, HeroFX.Gold);
		Game.it.CloseMenu(0);
		World.Frames(2);

		// Clicking the button named Head is expected to open MenuHead. Owned lists the Head
		// container and Equip holds one button per equip slot.
		var wearButton = World.ButtonPrefab("Head", typeof(WearMenuOpen));
		var discard = World.ButtonPrefab("Bin");
		discard.GetComponent<Button>().forDiscard = true;
		discard.transform.localPosition = new Vector3(0, -3, 0);
		var drag = World.ButtonPrefab("Slot");
		var equip = new[] { "(Hair)", "(Head)", "(Body)", "(Legs)", "(Foots)" }.Select(n => World.ButtonPrefab(n)).ToArray();
		var wardrobe = World.Prefab("MenuHead");
		ListPrefab(wardrobe, "Owned", "Head", "", drag).transform.localPosition = new Vector3(0, 2, 0);
		ListPrefab(wardrobe, "Equip", "custom", "", equip).transform.localPosition = new Vector3(0, -1, 0);
		foreach (var l in wardrobe.GetComponentsInChildren<MenuList>()) l.isDragable = true;
		discard.transform.parent = wardrobe.transform;
		Resources.Add("MenuHead", wardrobe);
		Object.Instantiate(wearButton).name = "Head";
		World.Click(Vector3.zero);
		World.Frames(2);
		Assert.Equal("MenuHead", Game.MENU.name);

		Button owned = Game.MENU.transform.Find("Owned").GetComponent<MenuList>().butt[0];
		Button headSlot = Game.MENU.transform.Find("Equip").GetComponent<MenuList>().FindEquipButton("(Head)");
		Assert.Equal("Hat1", owned.MyContent.name);
		// Dragging onto (Head) wears the hat: custom[1] holds it, the Head slot gains a
		// ClothControl and the Sleeve sits under Body/Arm.
		DragTo(owned, headSlot);
		Assert.Equal("Hat1", headSlot.MyContent.name);
		Assert.Equal("Hat1", Data.it.hero.custom[1]);
		Assert.Equal("Head", Slot("Head").GetComponent<ClothControl>().Group);
		Assert.NotNull(HeroFX.it.transform.Find("Body/Arm/Sleeve"));

		// Dropping on the Bin asks for confirmation in TalkMenu. The first TalkButton accepts,
		// which removes the worn hat and its sleeve.
		DragTo(headSlot, Game.MENU.transform.Find("Bin").GetComponent<Button>());
		Assert.Equal("TalkMenu", Game.MENU.name);
		World.Click(Game.MENU.GetComponentsInChildren<TalkButton>()[0].gameObject);
		Game.it.CloseMenu(0);
		World.Frames(2);
		Assert.Equal("", Data.it.hero.custom[1]);
		Assert.Null(Slot("Head").GetComponent<ClothControl>());
		Assert.Null(HeroFX.it.transform.Find("Body/Arm/Sleeve"));

		// In colour mode the shop shows each colour on the dye. Clicking it tints the hair red and
		// costs the dye's 10 gold.
		shop.GetComponent<ShopNPC>().isColorShop = true;
		shop.GetComponent<ShopNPC>().goods = new[] { dye };
		shop.GetComponent<ShopNPC>().colors = new[] { new Color(1, 0, 0, 1) };
		shopList.Mode = "shopColor";
		Game.it.OpenMenu("ShopMenu", null, null, true, shop);
		World.Frames(2);
		var colorButton = Game.MENU.GetComponentsInChildren<Button>().First(b => b.MyContent);
		Assert.Equal(new Color(1, 0, 0, 1), colorButton.MyContent.GetComponent<SpriteRenderer>().color);
		World.Click(colorButton.gameObject);
		Assert.Equal(new Color(1, 0, 0, 1), Slot("Hair").GetComponent<SpriteRenderer>().color);
		Assert.Equal(40, HeroFX.Gold);

		// Containers and colours are changed after SAVE, so only LOAD can restore them.
		Game.it.SAVE();
		Data.it.GetContainerData("Head").items = new string[0];
		Data.it.hero.color[1].color = Color.white;
		Game.it.LOAD();
		Assert.Equal(new[] { "Hat1" }, Data.it.GetContainerData("Head").items);
		Assert.Equal(new Color(1, 0, 0, 1), Data.it.hero.color[1].color);
	}

	static void DragTo(Button from, Button to) => World.Drag(from.transform.position, to.transform.position);

	[Fact]
	public void ScriptsDressTheHeroBySending()
	{
		World.Start();
		Lib.obj["None"] = World.Prefab("None", typeof(SpriteRenderer));
		Cloth("Hat1", "Head", 50);
		Cloth("Boots", "Foots", 50);
		DressedHero();
		var script = World.Prefab("Dresser", typeof(Code));
		// WearOne wears one item. ColorOne Skin/50/25/0 tints skin to (0.5, 0.25, 0). WearGroup
		// with five names wears them by slot, and a "-" leaves that slot as it is. WearGroup with
		// no names empties every slot.
		script.GetComponent<Code>().code = "void start,send hero WearOne Head/Hat1,send hero ColorOne Skin/50/25/0,delay 1,send hero WearGroup -/-/-/-/Boots,delay 1,send hero WearGroup";
		Object.Instantiate(script);
		World.Frames(2);
		Assert.NotNull(Slot("Head").GetComponent<ClothControl>());
		Assert.Equal(new Color(0.5f, 0.25f, 0, 1), Slot("Body").GetComponent<SpriteRenderer>().color);
		Assert.Equal(new Color(0.5f, 0.25f, 0, 1), Data.it.hero.color[0].color);
		World.Frames(55);
		Assert.Equal("Foots", Slot("Foots").GetComponent<ClothControl>().Group);
		Assert.NotNull(Slot("Head").GetComponent<ClothControl>());
		World.Frames(55);
		Assert.All(HeroFX.it.GetComponentsInChildren<CustomTag>(), t => Assert.Null(t.GetComponent<ClothControl>()));
	}

	[Fact]
	public void BuyingIsRefusedWhenHeldOrShortOfGold()
	{
		World.Start();
		var hat = Object.Instantiate(Cloth("Hat2", "Head", 50)).GetComponent<ClothControl>();
		// Short of gold, BuyIt shows Not enough gold! and adds nothing. With 200 gold the second
		// buy of the held hat is refused, which leaves 150.
		HeroFX.Gold = 40;
		hat.BuyIt(null);
		Assert.Empty(Data.it.GetContainerData("Head").items);
		Assert.Equal("Not enough gold!", World.Text<TMP_Text>(Message.it.gameObject).text);
		HeroFX.Gold = 200;
		hat.BuyIt(null);
		hat.BuyIt(null);
		Assert.Single(Data.it.GetContainerData("Head").items);
		Assert.Equal(150, HeroFX.Gold);
		// Hair is limited to one item. The wig bought from an instance is stored as Wig(Clone).
		Data.it.GetContainerData("Hair").MaxItems = 1;
		Object.Instantiate(Cloth("Wig", "Hair", 10)).GetComponent<ClothControl>().BuyIt(null);
		Assert.Equal(new[] { "Wig(Clone)" }, Data.it.GetContainerData("Hair").items);

		Levels.Hero();
		// From the items Hat2, Hat2, Wig with FirstSlot 1, the list is expected to show Hat2 and
		// Wig.
		Data.it.GetContainerData("Head").items = new[] { "Hat2", "Hat2", "Wig" };
		var owned = World.Prefab("Owned");
		var list = ListPrefab(owned, "List", "Head", "hero", World.ButtonPrefab("Slot")).GetComponent<MenuList>();
		list.ForceResizeArray = true;
		list.FirstSlot = 1;
		owned = Object.Instantiate(owned);
		World.Frames();
		Assert.Equal(new[] { "Hat2", "Wig" }, owned.GetComponentsInChildren<Button>().Select(b => b.MyContent.name));
	}
}
