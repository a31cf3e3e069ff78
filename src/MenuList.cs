/*
 * Builds a grid of button objects filled with content named in a string array. In Start, GetTarget
 * first picks a target object and sends it "GetArray" with this list; the target fills the static
 * LastArray and LastNames, and may fill OffButton. MenuNames is then copied from LastArray.
 * InitMenu then instantiates BlankButton prefabs row by row from the top, fills each with content,
 * applies labels and colours, and sets the sorting order and layer of every child renderer. A
 * static list tracks live instances for lookup. A MenuList can also act as the target: its own
 * GetArray builds the arrays for "talk" and "vars" modes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class MenuList : MonoBehaviour
{

    /// <summary>
    /// Half the grid size minus half a cell, used to centre the grid on this transform.
    /// </summary>
    private Vector2 offset;

    public int LAYER = 5;
    public int ORDER;
    public float SCALE = 1f;
    public Vector2Int Size = new Vector2Int(6, 4);
    public GameObject[] BlankButton;
    [HideInInspector]
    public Button[] butt;

    public bool isDragable;

    public GameObject DefaultContent;
    public bool ForceResizeArray;
    /// <summary>
    /// Per-button flags; a true entry disables that button and leaves it without content.
    /// </summary>
    public bool[] OffButton = new bool[1] { false };
    private Transform trans;

    public string target;
    [HideInInspector]
    public GameObject Target;

    public string Mode;
    public int FirstSlot;
    public GameObject[] MenuObject;
    public string[] MenuNames;
    public string[] MenuTalk;

    /// <summary>
    /// Static scratch arrays shared by every MenuList. The target writes them during GetArray, and
    /// GetTarget and InitMenu read them right after in the same Start, so they hold only the latest
    /// menu's data.
    /// </summary>
    public static string[] LastArray;
    public static string[] LastNames;

    public string[] Options;

    public GameObject[] MenuObjs;
    public Color[] ColorList;
    public string QuestName;
    public int[] LevelNum;

    /// <summary>
    /// Button waiting on a discard confirmation; it is cleared by DiscardTest.
    /// </summary>
    public static Button DiscardButton;

    public bool HideByVars;
    public bool DontHideAll;

    void Awake()
    {
        trans = transform;
        list.Add(this);
    }

    /// <summary>
    /// Walks backwards, so RemoveAt does not skip entries; it also drops any destroyed instances it
    /// finds along the way.
    /// </summary>
    void OnDestroy()
    {
        for (int n = list.Count - 1; n >= 0; n--)
        {
            if (!list[n]) { list.RemoveAt(n); }
            else
            {
                if (list[n] == this) { list.RemoveAt(n); }
            }
        }
    }

    public static List<MenuList> list = new List<MenuList>();   

    /// <summary>
    /// Returns the first live instance whose target and Mode both match, or null if none does.
    /// Destroyed entries are removed as the loop goes, and n-- keeps the index on the entry that
    /// shifted down.
    /// </summary>
    public MenuList FindFromList(string md, string trg)
    {
        for (int n = 0; n < list.Count; n++) {
            if (!list[n])
            {
                print("Remove!!!");
                list.RemoveAt(n);
                n--;
            } 
            else if (list[n].target == trg && list[n].Mode == md) { return list[n]; }
        }
        return null;
    }

    public Button FindEquipButton(string name)
    {
        for (int n = 0; n < butt.Length; n++) { if (butt[n].gameObject.name == name) { return butt[n]; } }
        return null;
    }

    public Button FindEmptyButton()
    {
        // Returns the first button without content, or null when every button is filled.
        for (int n = 0; n < butt.Length; n++) { if (!butt[n].MyContent) { return butt[n]; } }
        return null;
    }

    void Start()
    {
        GetTarget();
        InitMenu();
    }

    
    void Update()
    {
        DiscardTest();
    }


    /// <summary>
    /// Waits until Game.Menus is empty, that is, the confirmation dialog has closed, then removes
    /// the content only if the answer was "Yes". The pending button is cleared either way, and the
    /// first instance to run this handles it.
    /// </summary>
    void DiscardTest()
    {
        if (DiscardButton)
        {
            if (Game.Menus.Count <= 0)
            {
                if (Game.Answer == "Yes") { DiscardButton.RemoveMyContent(); }
                DiscardButton = null;
            }
        }
    }


    void InitMenu()
    {
        int n = 0;
        // One button per name after the first FirstSlot names. Rows run from Size.y - 1 down to 0,
        // so slot 0 sits in the top row. The break leaves only the inner loop, and later rows
        // break at once.
        butt = new Button[MenuNames.Length - FirstSlot];
        for (int m = Size.y - 1; m >= 0; m--)
        {
            for (int k = 0; k < Size.x; k++)
            {
                if (n >= butt.Length) { break; }

                int BBIndex = n;
                // Slots past the end of the prefab array reuse prefab 0: with 3 prefabs, slot 5
                // uses BlankButton[0].
                if (BBIndex >= BlankButton.Length) BBIndex = 0;
                GameObject g = Instantiate(BlankButton[BBIndex]);
                g.name = BlankButton[BBIndex].name;
                g.transform.parent = trans;
                // With Size (6,4), offset is (2.5, 1.5), so k = 0 and m = 3 place the first button
                // at (-2.5, 1.5), the top-left cell.
                g.transform.localPosition = new Vector3(k - offset.x, m - offset.y, 0);
                butt[n] = g.GetComponent<Button>();

                // Index into MenuNames, shifted past the first FirstSlot entries that get no
                // button.
                int sltNum = n + FirstSlot;
                if (SCALE != 1f)
                {

                    g.transform.localScale *= SCALE;
                    butt[n].StartScale = g.transform.localScale;

                }

                butt[n].MASTER = this;

                if (Options != null)
                {
                    if (Options.Length > n)
                    {
                        butt[n].MessageOptions = Options[n];
                    }
                }

                butt[n].isDragable = isDragable;
                butt[n].SlotNum = sltNum;

                if (OffButton.Length > n) { if (OffButton[n] == true) { butt[n].ACT_ON = false; } }

                if (butt[n].ACT_ON)
                {

                    bool BacktoDefault = true;

                    // Content is chosen in this order: MenuObject by button index, then a Lib.obj
                    // prefab by name, otherwise a warning is printed. A missing slot or the name
                    // "None" falls back to the default content.
                    if (MenuNames.Length > sltNum) {
                        if (MenuNames[sltNum] != "None")
                        {
                            BacktoDefault = false;
                            if (MenuObject != null && MenuObject.Length > 0) { butt[n].ContentToButton(MenuObject[n], true); }
                            else if (!Game.isEmpty(MenuNames[sltNum]) && Lib.obj.ContainsKey(MenuNames[sltNum]))
                            {
                                butt[n].ContentToButton(Lib.obj[MenuNames[sltNum]], true);
                                if (MenuObjs.Length > n)
                                {
                                    Code cd = butt[n].GetComponent<Code>();
                                    if (cd)
                                    {
                                        // Ensures the button's Code component has a slot 0 for the
                                        // matching MenuObjs entry.
                                        if (cd.ObjectLib.Length < 1) cd.ObjectLib = new GameObject[1];
                                        cd.ObjectLib[0] = MenuObjs[n];
                                    }
                                }
                            }
                            else if (!Game.isEmpty(MenuNames[sltNum]))
                            {
                                print("WARNING! NO IN LIB: " + MenuNames[sltNum] + " " + sltNum + " " + n + " " + FirstSlot);
                            }
                        }
                    }
                    if (BacktoDefault)
                    {
                        // The chosen default is written back into MenuNames: an empty string
                        // without DefaultContent, or the default's name with it.
                        if (!DefaultContent) { MenuNames[sltNum] = string.Empty; }
                        else
                        {
                            butt[n].ContentToButton(DefaultContent, true);
                            MenuNames[sltNum] = DefaultContent.name;
                        }
                    }

                    // Labels come from LastNames by button index, not by slot index.
                    if (LastNames.Length > n) {
                        butt[n].RenameText(LastNames[n]);
                    }

                    // A ColorList entry tints the content's SpriteRenderer only when the button
                    // holds content.
                    if (ColorList.Length > n)
                    {
                        if (butt[n].MyContent)
                        {
                            SpriteRenderer sp = butt[n].MyContent.GetComponent<SpriteRenderer>();
                            if (sp) { sp.color = ColorList[n]; }
                        }
                    }

                }


                n++;
            }
        }

        // Runs after all buttons exist, so the order and layer also reach the content placed
        // inside them.
        Component[] rend = this.GetComponentsInChildren(typeof(SpriteRenderer));
        foreach (SpriteRenderer r in rend)
        {
            r.sortingOrder = ORDER;
            r.gameObject.layer = LAYER;
        }

        Component[] text = this.GetComponentsInChildren(typeof(TMPro.TextMeshPro));
        foreach (TMPro.TextMeshPro r in text)
        {
            r.sortingOrder = ORDER;
            r.gameObject.layer = LAYER;
        }
    }

    void GetItemClass()
    {

    }

    /// <summary>
    /// The target is chosen by the target string: "it", "game", "parent" or "button", and any other
    /// value uses the hero. The static arrays and MenuObjs are emptied before the message is sent,
    /// so data from an earlier menu does not carry over when the target fills nothing. If no target
    /// is found, this object is destroyed.
    /// </summary>
    void GetTarget()
    {
        switch (target)
        {
            case "it": Target = this.gameObject; break;
            case "game": Target = Game.it.gameObject; break;
            case "parent": if (transform.parent) { Target = transform.parent.gameObject; } break;
            case "button": if (Button.LastButton) Target = Button.LastButton; break;
            default: Target = HeroFX.it.gameObject; break;
        }

        LastArray = new string[0];
        LastNames = new string[0];
        MenuObjs = new GameObject[0];
        LevelNum = new int[0];
        if (Target)
        {
            Target.SendMessage("GetArray", this, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Target = null;
            Destroy(this.gameObject);
            return;
        }
        if (!ForceResizeArray)
        {
            // By default MenuNames covers the whole grid plus FirstSlot; slots with no LastArray
            // entry keep a null name.
            MenuNames = new string[Size.x * Size.y + FirstSlot];
        }
        else
        {
            // Forced resize fits the grid to the data. With 10 names, FirstSlot 0 and Size (6,4),
            // x stays 6 and y becomes ceil(10/6) = 2; with 4 names, x shrinks to 4 and y becomes
            // 1.
            MenuNames = new string[LastArray.Length];

            if (Size.x > MenuNames.Length - FirstSlot) { Size.x = MenuNames.Length - FirstSlot; }
            if (Size.x > 0) { Size.y = Mathf.CeilToInt((float)(MenuNames.Length - FirstSlot) / Size.x); }
        }

        for (int n = 0; n < MenuNames.Length; n++)
        {
            if (LastArray.Length <= n) { break; }
            MenuNames[n] = LastArray[n];
        }

        offset = new Vector2(Size.x * 0.5f - 0.5f, Size.y * 0.5f - 0.5f);
    }

    /// <summary>
    /// Runs on the target when another MenuList sends "GetArray". ML is the requesting list, while
    /// MenuNames, HideByVars and DontHideAll belong to this component.
    /// </summary>
    public void GetArray(MenuList ML)
    {
        switch (ML.Mode)
        {
            //==== TALK OPTIONS!!!
            case "talk":
                // With no pending choices, this responder's own object is destroyed, not the
                // requesting list.
                if (Game.isEmpty(Game.Choices))
                {
                    Destroy(this.gameObject);
                    return;
                }
                else
                {
                    string ch = Game.Choices;
                    // A trailing "/" is dropped before splitting, so "Yes/No/" gives two options,
                    // "Yes" and "No".
                    if (ch.Substring(ch.Length-1) == "/") ch = ch.Substring(0, ch.Length - 1);
                    string[] Opt = ch.Split("/"[0]);

                    int LOpt = Opt.Length;

                    ML.MenuNames = new string[LOpt];
                    ML.MenuTalk = new string[LOpt];
                    LastArray = new string[LOpt];
                    LastNames = new string[LOpt];

                    for (int m = 0; m < LOpt; m++)
                    {
                        // Talk options get no content; their text is carried only as labels,
                        // through MenuTalk and LastNames.
                        ML.MenuNames[m] = string.Empty;
                        LastArray[m] = string.Empty;
                        ML.MenuTalk[m] = Opt[m];
                        LastNames[m] = Opt[m];
                    }
                    
                    // The choices are cleared, so each set of choices builds only one menu.
                    Game.Choices = string.Empty;
                    //result: menu of talk options!
                }
                break;
                //==== Vars!!!
            case "vars":
                {
                    // Uses this component's own MenuNames; the requesting list later copies them
                    // from LastArray in GetTarget.
                    int LOpt = MenuNames.Length;
                    int n = 0;

                    LastArray = new string[LOpt];
                    LastNames = new string[LOpt];
                    ML.OffButton = new bool[LOpt];

                    for (int m = 0; m < LastArray.Length; m++)
                    {

                        string vars = "none";
                        bool show = false;

                        if (Lib.obj.ContainsKey(MenuNames[m]))
                        {
                            // A name known to Lib.obj with a count above zero is shown, and its
                            // count from Game.I becomes its label; unknown names get the label
                            // "none".
                            if (Game.I[MenuNames[m]] > 0) { n++; show = true; }
                            vars = string.Empty + Game.I[MenuNames[m]];
                        }

                        // With HideByVars, slots that are not shown get empty names and are
                        // switched off on the requesting list.
                        if (!show && HideByVars)
                        {
                            LastArray[m] = string.Empty;
                            LastNames[m] = string.Empty;
                            ML.OffButton[m] = true;
                        }
                        else
                        {
                            LastArray[m] = MenuNames[m];
                            LastNames[m] = vars;
                        }
                    }

                    // If HideByVars hid every slot and DontHideAll is not set, this responder's
                    // object is deactivated.
                    if (HideByVars && !DontHideAll)
                    if (n <= 0) { gameObject.SetActive(false); }
                }
                break;

        }


    }


}
