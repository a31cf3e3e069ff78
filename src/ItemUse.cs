/*
 * Implements consumable items on one game object whose name selects both the effect and the
 * inventory key. UseMyContent applies the named effect to the hero's stats or the match-3 board.
 * BuyIt and CraftIt add to the count stored in Game.I under that name, and GetTips and GetPrice
 * produce display text. Buying and crafting cap the count at 99. Using an item needs Match3.it to
 * exist and a positive count, and the count drops by one only when the chosen effect actually ran.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemUse : MonoBehaviour
{

    /// <summary>
    /// Units added per purchase or craft; the 99 cap is applied after adding, so surplus units are
    /// dropped.
    /// </summary>
    public int Count = 1;
    public int Price = 999;
    /// <summary>
    /// Ingredients consumed by CraftIt: each entry's num is taken from Game.I[id].
    /// </summary>
    public IdNum[] Recipe;
    public int CraftPrice;
    [TextArea(5, 20)] public string TipsText;
    
    void Start()
    {

    }

    void Update()
    {

    }

    public void UseMyContent()
    {
        if (!Match3.it) return;
        string n = gameObject.name;
        // The object name doubles as the selector for the switch below and as the inventory key;
        // with zero or fewer left nothing happens.
        if (Game.I[n] <= 0) return;
        // Offset from the hero's position for the floating popup text.
        Vector3 po = new Vector3(3.5f, 1.5f, -1);
        Block block = null;
        List<Block> arr = new List<Block>();
        int hp = 0;

        switch (n)
        {
            case "UseAll":
                if (HeroFX.HP < HeroFX.MaxHP || HeroFX.Energy < HeroFX.MaxEnergy)
                {
                    HeroFX.HP = HeroFX.MaxHP;
                    HeroFX.Energy = HeroFX.MaxEnergy;
                    Game.it.CreateText(Lang.T("Max Restore!"),
                      HeroFX.it.transform.position + po, new Color(1, 0.9f, 0.2f, 1),
                      Random.Range(-10, 10), 0.35f);
                    Game.PlaySFX(Lib.SFX("PickUp9"));
                    Game.it.CreateText(Lang.T("Max Restore!"),
                    Match3.it.transform.position + new Vector3(0, 1, 0), new Color(0.1f, 0.75f, 1, 1),
                      Random.Range(-10, 10), 1f);

                }
                else
                {
                    Message.it.Run(Lang.T("Max Health") + "!" + "\n" + Lang.T("Max Energy") + "!");
                    // Returning here instead of breaking skips the decrement at the end, so the
                    // item is kept.
                    return;
                }
                break;
            case "UseHP":
                if (HeroFX.HP < HeroFX.MaxHP)
                {
                    // Restores half of MaxHP, rounded: with MaxHP 10 and HP 8, hp is 5 and HP
                    // becomes 13, which is clamped to 10, yet the popup and Match3.HPPlus still
                    // record the full 5.
                    hp = Mathf.RoundToInt(HeroFX.MaxHP * 0.5f);
                    HeroFX.HP += hp;
                    Match3.HPPlus += hp;
                    HeroFX.it.oldSteps = -111;
                    HeroFX.HP = Mathf.Clamp(HeroFX.HP, 0, HeroFX.MaxHP);

                    Game.it.CreateText("+" + hp + " " + Lang.T("Health"),
                      HeroFX.it.transform.position + po, new Color(1, 0.1f, 0.2f, 1),
                      Random.Range(-10, 10), 0.35f);
                    Game.PlaySFX(Lib.SFX("Menu Clap2"));
                    Game.it.CreateText(Lang.T("Health") + " +",
                    Match3.it.transform.position + new Vector3(0, 1, 0), new Color(0.1f, 0.75f, 1, 1),
                      Random.Range(-10, 10), 1f);
                }
                else
                {
                    Message.it.Run(Lang.T("Max Health") + "!");
                    return;
                }
                break;
            case "UseEn":
                if (HeroFX.Energy < HeroFX.MaxEnergy)
                {
                    hp = Mathf.RoundToInt(HeroFX.MaxEnergy * 0.5f);
                    HeroFX.Energy += hp;
                    Match3.EnPlus += hp;
                    HeroFX.it.oldSteps = -111;
                    HeroFX.Energy = Mathf.Clamp(HeroFX.Energy, 0, HeroFX.MaxEnergy);

                    Game.it.CreateText("+" + hp + " " + Lang.T("Energy"),
                      HeroFX.it.transform.position + po, new Color(0.1f, 1, 0.2f, 1),
                      Random.Range(-10, 10), 0.35f);
                    Game.PlaySFX(Lib.SFX("Menu Clap2"));
                    Game.it.CreateText(Lang.T("Energy") + " +",
                    Match3.it.transform.position + new Vector3(0, 1, 0), new Color(0.1f, 0.75f, 1, 1),
                      Random.Range(-10, 10), 1f);

                }
                else
                {
                    Message.it.Run(Lang.T("Max Energy") + "!");
                    return;
                }
                break;
            case "UseArrow":
                // Collects each cell holding a block of Type "foe", skipping cells that have a
                // LockMap entry.
                for (int y = 0; y < Match3.it.Size.x; y++)
                {
                    for (int x = 0; x < Match3.it.Size.y; x++)
                    {
                        block = Match3.Map[y, x];
                        if (!Match3.LockMap[y, x] && block && block.Type == "foe")
                        {
                            arr.Add(block);
                        }
                    }
                }
                if (arr.Count > 0)
                {
                    // One foe is picked uniformly at random, so with three foes each has a
                    // one-in-three chance.
                    int ind = Random.Range(0, arr.Count);
                    block = arr[ind];
                    Game.it.Parts(block.parts, block.PartsMulty,
                    block.transform.position, block.PartsSprayer * 0.5f);
                    // Zeroing HP, reporting to TaskMinus, making the block fall and creating a
                    // tile at its Place removes the foe and refills its cell in one step.
                    block.HP = 0;
                    if (Match3.it) Match3.it.TaskMinus(block.gameObject.name, 1);
                    block.Faller();
                    Match3.it.CreateTile(block.Place.x, block.Place.y);

                    Game.PlaySFX(Lib.SFX("Bomb8"));
                    Game.it.CreateText(Lang.T("UseArrow!"), Match3.it.transform.position + new Vector3(0, 1, 0), new Color(1, 0.25f, 0.1f, 1), Random.Range(-10, 10), 1f);
                    Game.QuakeStart(70);
                }
                else
                {
                    Message.it.Run(Lang.T("No any monsters on the field!"));
                    return;
                }
                break;
            case "UseChaos":
                for (int y = 0; y < Match3.it.Size.x; y++)
                {
                    for (int x = 0; x < Match3.it.Size.y; x++)
                    {
                        block = Match3.Map[y, x];
                        // Everything except foes and creatures qualifies, so only plain tiles are
                        // shuffled.
                        if (!Match3.LockMap[y, x] && block &&
                    block.Type != "foe" && block.Type != "creature")
                        {
                            arr.Add(block);
                        }
                    }
                }
                foreach (Block ch in arr)
                {
                    // Each candidate falls with a 50 percent chance; MakeNewTiles runs after the
                    // loop to refill the board.
                    if (Random.Range(0, 100) < 50)
                        ch.Faller();
                }

                Game.PlaySFX(Lib.SFX("Whip"));
                Game.it.CreateText(Lang.T("UseChaos!"), Match3.it.transform.position + new Vector3(0, 1, 0), new Color(1, 0.25f, 0.1f, 1), Random.Range(-10, 10), 1f);
                Game.QuakeStart(70);
                Match3.it.MakeNewTiles();
                break;
            case "UseStop":
                Game.it.CreateText(Lang.T("UseStop!"), Match3.it.transform.position + new Vector3(0, 1, 0), new Color(1, 1, 0, 1), Random.Range(-10, 10), 1f);
                Game.QuakeStart(50);
                // This case has no condition, so the item is always consumed when the count is
                // positive.
                Match3.it.StopTime(3);
                Game.PlaySFX(Lib.SFX("PowerUp"));
                break;
            case "UseTrap":
                for (int y = 0; y < Match3.it.Size.x; y++)
                {
                    for (int x = 0; x < Match3.it.Size.y; x++)
                    {
                        block = Match3.Map[y, x];
                        if (!Match3.LockMap[y, x] && block &&
                    block.GetMode == "item")
                        {
                            arr.Add(block);
                        }
                    }
                }
                if (arr.Count > 0)
                {
                    int ind = Random.Range(0, arr.Count);
                    block = arr[ind];

                    Game.it.Parts(block.parts, block.PartsMulty,
                    block.transform.position, block.PartsSprayer * 0.5f);
                    // BlockCount is set to 1 before CheckGetItem is called on the chosen cell; the
                    // boolean the call returns is ignored.
                    Match3.BlockCount = 1;
                    if (Match3.Map[block.Place.x, block.Place.y].CheckGetItem()) { };

                    Match3.it.CreateTile(block.Place.x, block.Place.y);
                    Game.PlaySFX(Lib.SFX("Menu Clap2"));
                    Game.QuakeStart(40);
                }
                else
                {
                    Message.it.Run(Lang.T("No any resources on the field!"));
                    return;
                }
                break;
            default:
                // Names with no matching case return before the decrement, so the count is
                // untouched.
                return;
        }
        // Reached only through a break, that is, only after an effect was applied.
        Game.I[n] -= 1;
    }


    /// <summary>
    /// The btn parameter is unused; the method reads only Price, Count and the object's name.
    /// </summary>
    public void BuyIt(Button btn)
    {
        if (HeroFX.Gold < Price)
        {
            Game.PlaySFX(Lib.SFX("Menu Clap2"));
            Message.it.Run(Lang.T("Not enough gold!"));
            return;
        }
        // At 99 or more the purchase is refused before any gold is spent.
        if (Game.I[gameObject.name] >= 99)
        {
            Game.PlaySFX(Lib.SFX("Menu Clap2"));
            Message.it.Run(Lang.T("You have max current items!"));
            print("Check Test Item: " + Game.I[gameObject.name] + " " + gameObject.name);
            return;
        }

        HeroFX.Gold -= Price;
        Game.I[gameObject.name] += Count;
        // Clamp after adding: with 98 owned and Count 3 the total becomes 101 and is cut to 99,
        // while the full Price was already charged.
        if (Game.I[gameObject.name] > 99) Game.I[gameObject.name] = 99;
        Game.PlaySFX(Lib.SFX("Menu Clap2"));
    }

    /// <summary>
    /// Checks every ingredient and the gold cost first, building one message that lists each
    /// shortfall, and deducts only after all checks pass, so a failed craft changes no counts.
    /// </summary>
    public void CraftIt(Button btn)
    {

        if (Game.I[gameObject.name] >= 99)
        {
            Game.PlaySFX(Lib.SFX("Menu Clap2"));
            Message.it.Run(Lang.T("You have max current items!"));
            return;
        }
        string text = string.Empty;
        bool allOk = true;
        int max = Recipe.Length;
        IdNum ch;
        for (int i = 0; i < max; i++)
        {
            ch = Recipe[i];
            // An ingredient is short when its required num exceeds the owned count; the first
            // short name gets a leading space and later ones a comma, giving " A, B" for two short
            // ingredients after the Lang.T lookups.
            if (ch.num > Game.I[ch.id])
            {
                if (allOk)
                    text += " " + Lang.T(ch.id);
                else
                    text += ", " + Lang.T(ch.id);
                allOk = false;
            }
        }
        if (!allOk)
        {
            Game.PlaySFX(Lib.SFX("Menu Clap2"));
            text = Lang.T("You need ingredients:") + "\n" + text;
        }
        // The gold check runs even when ingredients are short, so both problems appear in one
        // message, separated by a newline.
        if (HeroFX.Gold < CraftPrice)
        {
            Game.PlaySFX(Lib.SFX("Menu Clap2"));
            if (!allOk) text += "\n";
            text += Lang.T("You need gold:") + " " + CraftPrice;
            allOk = false;
        }
        // Called in both cases; on success the text is still empty at this point.
        Message.it.Run(text);
        if (!allOk) return;


        // Each Recipe entry subtracts its num from Game.I only after every check passed.
        for (int i = 0; i < max; i++)
        {
            ch = Recipe[i];
            Game.I[ch.id] -= ch.num;
        }
        Message.it.Run(Lang.T("Created!"));
        HeroFX.Gold -= CraftPrice;
        Game.I[gameObject.name] += Count;
        if (Game.I[gameObject.name] > 99) Game.I[gameObject.name] = 99;
        Game.PlaySFX(Lib.SFX("Menu Clap2"));
    }

    /// <summary>
    /// Shows the localized object name and the current owned count; the button argument is optional
    /// and unused.
    /// </summary>
    public void GetTips(Button _btn = null)
    {
        Tips.it.Show(
        Lang.T(gameObject.name) + "\n\n" +
        Lang.T("Count") + ": " +
        Game.I[gameObject.name]
        , 0.1f);
    }
    /// <summary>
    /// With the default Price this yields "999 " followed by Lang.T("Gold").
    /// </summary>
    public string GetPrice()
    {
        return (string.Empty +
            Price +
            " " + Lang.T("Gold")
            );
    }

}
