/*
 * Tests use-items, the inventory bar, the shop, crafting and selling. Item registers an ItemUse
 * prefab in Lib.obj under its name, and Use, the lists and the recipes find items there. Counts
 * are kept in Game.I under each item name and gold in HeroFX.Gold, and Said reads the game's
 * replies from the Message popup.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ItemsShopTests
{
	static readonly string[] uses = { "UseAll", "UseHP", "UseEn", "UseArrow", "UseTrap", "UseChaos", "UseStop" };
	/// <summary>
	/// A shared red block that fills the test boards.
	/// </summary>
	static GameObject red = Levels.BlockPrefab("Red");

	static ItemUse Item(string name, int price = 30, int count = 1)
	{
		var item = World.Prefab(name, typeof(SpriteRenderer), typeof(ItemUse)).GetComponent<ItemUse>();
		item.Price = price;
		item.Count = count;
		Lib.obj[name] = item.gameObject;
		return item;
	}

	/// <summary>
	/// Starts a fresh world with a hero, quest 1, every use-item and a 3×3 board of red blocks.
	/// </summary>
	static Match3 Board()
	{
		World.Start();
		Levels.Hero();
		Match3.QUESTNUM = 1;
		foreach (var n in uses) Item(n);
		return Levels.Play(Levels.Level(3, 3, new[] { red }));
	}

	static string Said() => World.Text<TMP_Text>(Message.it.gameObject).text;

	[Fact]
	public void InventoryBarShowsHeldItemsAndUsesThem()
	{
		World.Start();
		Levels.Hero();
		foreach (var n in uses) Item(n);
		var bar = World.Prefab("Inventory", typeof(HUDFX), typeof(InventoryBar));
		var list = World.Part(bar, "Slots").AddComponent<MenuList>();
		list.Mode = "uses";
		list.target = "parent";
		list.Size = new Vector2Int(7, 1);
		list.BlankButton = new[] { World.ButtonPrefab("Slot") };
		bar = Object.Instantiate(bar);
		World.Frames(2);
		Vector3 home = new Vector3(0, 0, 0);
		// With no board in play, the bar stays away from its home position.
		Assert.NotEqual(home, bar.transform.localPosition);

		Game.I["UseHP"] = 2;
		Match3.QUESTNUM = 1;
		// Once a board is in play and an item is held, the bar moves home.
		Levels.Play(Levels.Level(3, 3, new[] { red }), 2);
		Assert.Equal(home, bar.transform.localPosition);
		Button slot = bar.GetComponentsInChildren<Button>().First(b => b.MyContent.name == "UseHP");
		Assert.Equal("2", World.Text<TMP_Text>(slot.gameObject).text);
		// UseEn has a count of 0, so its slot is switched off.
		Assert.False(bar.GetComponentsInChildren<Button>().First(b => b.MyContent.name == "UseEn").ACT_ON);
		HeroFX.HP = 1;
		World.Click(slot.gameObject);
		// UseHP heals half the maximum, rounded, and lowers its count by one, which the slot label
		// follows.
		Assert.Equal(1 + Mathf.RoundToInt(HeroFX.MaxHP * 0.5f), HeroFX.HP);
		Assert.Equal(1, Game.I["UseHP"]);
		Assert.Equal("1", World.Text<TMP_Text>(slot.gameObject).text);
		Game.I["UseHP"] = 0;
		World.Frames();
		// With nothing held, the bar leaves home again.
		Assert.NotEqual(home, bar.transform.localPosition);
	}

	static void Use(string name) => Lib.obj[name].GetComponent<ItemUse>().UseMyContent();

	[Fact]
	public void UseItemsDoWhatTheySayAndAreUsedUp()
	{
		var m = Board();
		foreach (var n in uses) Game.I[n] = 5;
		Use("UseAll");
		// At full health and energy, UseAll only reports that and is not used up.
		Assert.Equal("Max Health!\nMax Energy!", Said());
		Assert.Equal(5, Game.I["UseAll"]);
		HeroFX.HP = 1; HeroFX.Energy = 2;
		Use("UseAll");
		Assert.Equal((HeroFX.MaxHP, HeroFX.MaxEnergy, 4), (HeroFX.HP, HeroFX.Energy, Game.I["UseAll"]));
		HeroFX.Energy = 0;
		Use("UseEn");
		Assert.Equal(Mathf.RoundToInt(HeroFX.MaxEnergy * 0.5f), HeroFX.Energy);
		Use("UseStop");
		// UseStop sets a stop of 3 on the board.
		Assert.Equal(3, m.timeStop);

		Use("UseArrow");
		// With no foe on the board, the arrow is refused and kept.
		Assert.Equal("No any monsters on the field!", Said());
		var wolf = Levels.BlockPrefab("Wolf");
		wolf.GetComponent<Block>().Type = "foe";
		Block foe = Levels.Put(wolf, 1, 1);
		Use("UseArrow");
		Assert.Equal(0, foe.HP);
		// The arrow kills the foe at (1, 1), and a red block takes its place.
		Assert.Equal("Red", Match3.Map[1, 1].name);
		Assert.Equal(4, Game.I["UseArrow"]);

		Use("UseTrap");
		Assert.Equal("No any resources on the field!", Said());
		var wood = Levels.BlockPrefab("Wood");
		wood.GetComponent<Block>().GetMode = "item";
		wood.GetComponent<Block>().FallMode = "get";
		Block trapped = Levels.Put(wood, 2, 2);
		Use("UseTrap");
		// The trap collects the item block into HeroFX.GetItems and refills its cell with a new
		// red block.
		Assert.Equal("Wood", HeroFX.GetItems.Single().id);
		Assert.NotSame(trapped, Match3.Map[2, 2]);
		Assert.Equal("Red", Match3.Map[2, 2].name);
		Assert.Equal(4, Game.I["UseTrap"]);

		Block[] before = Match3.Map.Cast<Block>().ToArray();
		// A fixed seed keeps the shuffle repeatable; at least one old block is left with a
		// non-empty fallMode, while every block now on the map has an empty one.
		Random.InitState(3);
		Use("UseChaos");
		Assert.Contains(before, b => b.fallMode != "");
		Assert.All(Match3.Map.Cast<Block>(), b => Assert.Equal("", b.fallMode));
		Assert.Equal(4, Game.I["UseChaos"]);

		m.DeleteIt();
		World.Frames();
		// With the board deleted, UseStop is not used, so its count stays at 4.
		Use("UseStop");
		Assert.Equal(4, Game.I["UseStop"]);
	}

	[Fact]
	public void ShopListsGoodsAndBuysThem()
	{
		World.Start();
		var potion = Item("UseHP", 30, 3);
		var axe = Item("Axe", 80);
		var shop = World.Prefab("Shop", typeof(ShopNPC));
		shop.GetComponent<ShopNPC>().goods = new[] { potion.gameObject, axe.gameObject };
		var button = World.ButtonPrefab("Good");
		button.GetComponent<Button>().PressMyContentMode = "BuyIt";
		button.GetComponent<Button>().getTips = true;
		var list = World.Part(shop, "List").AddComponent<MenuList>();
		list.Mode = "shop";
		list.target = "parent";
		list.Size = new Vector2Int(2, 1);
		list.BlankButton = new[] { button };
		shop = Object.Instantiate(shop);
		World.Frames(2);
		var goods = shop.GetComponentsInChildren<Button>();
		// A Count above 1 shows as "(+3)" before the price; a count of 1 shows only the price.
		Assert.Equal("(+3) \n30 Gold", World.Text<TMP_Text>(goods[0].gameObject).text);
		Assert.Equal("80 Gold", World.Text<TMP_Text>(goods[1].gameObject).text);

		HeroFX.Gold = 100;
		World.Click(goods[0].gameObject);
		// Buying adds the item's Count of 3 for 30 gold: 100 - 30 = 70.
		Assert.Equal((70, 3), (HeroFX.Gold, Game.I["UseHP"]));
		World.Click(goods[1].gameObject);
		// The axe costs 80 and only 70 is left, so nothing is bought.
		Assert.Equal("Not enough gold!", Said());
		Assert.Equal(0, Game.I["Axe"]);
		Game.I["UseHP"] = 99;
		World.Click(goods[0].gameObject);
		// At 99 the purchase is refused and the gold is kept.
		Assert.Equal("You have max current items!", Said());
		Assert.Equal(70, HeroFX.Gold);

		Game.I["UseHP"] = 98;
		potion.BuyIt(null);
		// Starting from 98, adding 3 stops at 99.
		Assert.Equal(99, Game.I["UseHP"]);
		World.MouseTo(goods[1].transform.position);
		World.Frames();
		// Hovering over a good shows a tip with its name and held count.
		Assert.Equal("Axe\n\nCount: 0", World.Text<TMP_Text>(Tips.it.gameObject).text);
	}

	[Fact]
	public void CraftingNeedsTheIngredientsAndGold()
	{
		World.Start();
		var bow = Item("Bow");
		bow.Recipe = new[] { new IdNum { id = "Wood", num = 2 }, new IdNum { id = "IronOre", num = 1 } };
		bow.CraftPrice = 20;
		Game.I["Wood"] = 1;
		bow.CraftIt(null);
		// Every ingredient and the gold are listed: Wood 1 of 2, IronOre 0 of 1 and gold 0 of 20.
		Assert.Equal("You need ingredients:\n Wood, IronOre\nYou need gold: 20", Said());
		Game.I["Wood"] = 3; Game.I["IronOre"] = 1; HeroFX.Gold = 25;
		bow.CraftIt(null);
		Assert.Equal("Created!", Said());
		// Crafting takes 2 Wood, 1 IronOre and 20 gold and gives one Bow: 3 - 2 = 1, 1 - 1 = 0 and
		// 25 - 20 = 5.
		Assert.Equal((1, 0, 5, 1), (Game.I["Wood"], Game.I["IronOre"], HeroFX.Gold, Game.I["Bow"]));
	}

	[Fact]
	public void ResourcesAreListedAndSold()
	{
		World.Start();
		var wood = Levels.BlockPrefab("Wood");
		wood.GetComponent<Block>().Price = 15;
		Lib.obj["Wood"] = wood;
		Lib.obj["Ore"] = Levels.BlockPrefab("Ore");
		var shop = World.Prefab("Shop", typeof(ShopNPC));
		shop.GetComponent<ShopNPC>().goods = new[] { wood, Lib.obj["Ore"] };
		var button = World.ButtonPrefab("Good");
		button.GetComponent<Button>().PressMyContentMode = "SellIt";
		var list = World.Prefab("SellMenu", typeof(MenuList)).GetComponent<MenuList>();
		list.Mode = "sell";
		list.target = "parent";
		list.Size = new Vector2Int(2, 1);
		list.BlankButton = new[] { button };
		Resources.Add("SellMenu", list.gameObject);
		Game.I["Wood"] = 2;
		shop = Object.Instantiate(shop);
		// The sell menu opens with the shop as its parent, so its buttons are found under the
		// shop.
		Game.it.OpenMenu("SellMenu", null, null, true, shop);
		World.Frames(2);
		var goods = shop.GetComponentsInChildren<Button>().Where(b => b.MyContent).ToArray();
		// Only held resources are listed, so Ore, with a count of 0, is left out.
		Assert.Equal("Wood", goods.Single().MyContent.name);
		Assert.Equal("2", World.Text<TMP_Text>(goods[0].gameObject).text);
		World.Click(goods[0].gameObject);
		World.Click(goods[0].gameObject);
		// Each click sells one Wood for 15, so two clicks give 30 and leave 0.
		Assert.Equal((30, 0), (HeroFX.Gold, Game.I["Wood"]));
		Assert.Equal("0", World.Text<TMP_Text>(goods[0].gameObject).text);
		World.Click(goods[0].gameObject);
		// With none left, the sale is refused and the gold stays at 30.
		Assert.Equal("You have sold that resource!", Said());
		Assert.Equal(30, HeroFX.Gold);
	}
}
