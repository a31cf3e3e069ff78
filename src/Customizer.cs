/*
 * Swaps and recolours the parts of a character. Core pairs each slot name with the Lib.obj key of
 * the prefab to wear there. UpdateIt finds the child CustomTag whose Name matches each slot and,
 * when the key differs from the cached oldCore entry, replaces that child with a clone of the
 * prefab; it then tints every tag whose Skin matches a Colors id. UpdateIt reads oldCore and
 * oldColor by index, so ResetOldCore (called by ReInit) must run first. In the editor the
 * inspector toggles reload the Lib and reapply. At play time Start applies once, and the Wear,
 * Color and SetArray methods edit slots, reapply, and mirror choices into NPC data.
 */
using UnityEngine;

/// <summary>
/// One slot: Name must equal a child CustomTag.Name, and slotName is the Lib.obj key of the prefab
/// worn there, with "None" as the fallback.
/// </summary>
[System.Serializable]
public class CustCore
    {
        public string Name;
        public string slotName;
    }
[ExecuteInEditMode]
public class Customizer : MonoBehaviour
{
    public CustCore[] Core;
    public IdColor[] Colors;
    /// <summary>
    /// The last applied key per slot, so UpdateIt rebuilds only the slots whose key changed.
    /// </summary>
    private string[] oldCore;
    private Color[] oldColor;
    [HideInInspector]
    public NPC dataNPC;
    public bool UpdEditor;
    public bool WearEditor;
    [HideInInspector]
    public string dataType = string.Empty;
    
    void Awake()
        {
        if (!Application.isPlaying)
            {
            EditorLibInit();
            }
        }
    
    void Start()
        {
        if (Application.isPlaying)
            {
            UpdateIt();
            }
        }
    public void ReInit()
        {
        if (!Data.it)
            {
            print("!!!!!!!!!!!! WRONG Data.it !!!!!!!!!!!!!");
            return;
            }

        if (!dataNPC)
            {
            print("!!!!!!!!!!!! WRONG dataNPC !!!!!!!!!!!!!");
            return;
            }


        // Slots follow Data.it.container order, so index i means the same slot here and in
        // dataNPC.custom, which must be at least as long as the container.
        Core = new CustCore[Data.it.container.Length];
        for (int i = 0; i < Core.Length; i++)
            {
            Core[i] = new CustCore();
            Core[i].Name = Data.it.container[i].name;
            Core[i].slotName = dataNPC.custom[i];
            }

        // Colours are copied into new IdColor entries, so Colors is edited separately and written
        // back to dataNPC by UpdateIt.
        Colors = new IdColor[dataNPC.color.Length];
        for ( int i=0; i < Colors.Length; i++)
            {
            Colors[i] = new IdColor();
            Colors[i].id = dataNPC.color[i].id;
            Colors[i].color = dataNPC.color[i].color;
            
            }

        ResetOldCore();
        }
    void Update()
        {
        if (!Application.isPlaying)
            {
            UpdateInEditor();
            }
        }
    private void EditorLibInit()
        {
        // Loads the "[Lib]" prefab from Resources and runs its Init so that Lib.obj lookups work
        // while the game is not playing.
        GameObject x = Resources.Load("[Lib]") as GameObject;
        Lib flib = x.GetComponent<Lib>();
        flib.Init();
        }
    private void UpdateInEditor()
        {
        // Each inspector toggle works as a one-shot button: it clears itself, resets the cache so
        // every slot is rebuilt, and reapplies.
        if (UpdEditor)
            {
            EditorLibInit();
            ResetOldCore();
            UpdEditor = false;
            UpdateIt();
            }
        if (WearEditor)
            {
            WearEditor = false;
            ResetOldCore();
            UpdateIt();
            }
        }
    public void ResetOldCore()
        {
        oldCore = new string[Core.Length];
        for (int i = 0; i < oldCore.Length; i++)
            {
            // "..." is a sentinel that makes every slot compare as changed on the next UpdateIt.
            oldCore[i] = "...";
            }
        ResetColors();
        }
    public void ResetColors()
        {
        if (Colors == null)
            {
            return;
            }
        oldColor = new Color[Colors.Length];
        for (int i = 0; i < oldColor.Length; i++)
            {
            oldColor[i] = Color.white;
            }
        }
    private void UpdateIt()
        {
        if (Core == null)
            {
            return;
            }
        GameObject find;
        Component[] finder;
        // Tags are gathered before any replacement; a slot whose tagged child is not found is
        // skipped.
        finder = GetComponentsInChildren<CustomTag>();
        for (int i = 0; i < Core.Length; i++)
            {
            find = FindCustom(Core[i].Name, finder);
            if (find)
                {
                if (oldCore[i] != Core[i].slotName)
                    {
                    // An empty or unknown key falls back to "None", and "None" must itself exist
                    // in Lib.obj because the lookup below uses the indexer.
                    if (Game.isEmpty(Core[i].slotName) || !Lib.obj.ContainsKey(Core[i].slotName ))
                        {
                        Core[i].slotName = "None";
                        }
                    oldCore[i] = Core[i].slotName;
                    GameObject ob = Lib.obj[Core[i].slotName];
                    ChangeCustomObject(find, ob, Core[i].Name);
                    }
                }
            }
        // Color Sets
           if (dataType == "NPC" && dataNPC && dataNPC.color.Length != Colors.Length)
               {
               // The NPC colour array is rebuilt at Colors' length so the loop below can index
               // both arrays in step.
               dataNPC.color = new IdColor[Colors.Length];
               }
        if (Colors.Length <= 0)
            {
            return;
            }
        // Tags are gathered again because the slot replacement above destroyed some children and
        // cloned new ones.
        finder = GetComponentsInChildren<CustomTag>();
        for (int i = 0; i < Colors.Length; i++)
            {
            oldColor[i] = Colors[i].color;
            ColorCustoms(Colors[i].id, Colors[i].color, finder);
            if (dataNPC)
                {
                dataNPC.color[i].id = Colors[i].id;
                dataNPC.color[i].color = Colors[i].color;
                }
            }
        }
    private GameObject FindCustom(string name, Component[] finds)
        {
        CustomTag x;
        foreach (Component ch in finds)
            {
            x = ch as CustomTag;
            if (x && x.Name == name)
                {
                return x.gameObject;
                }
            }
        return null;
        }
    // Colors
    private void ColorCustoms(string name, Color _clr, Component[] finds)
        {
        CustomTag x;
        SpriteRenderer rend;
        foreach( Component ch in finds)
            {
            x = ch as CustomTag;
            // Every tag whose Skin equals the colour id is tinted, so one id can colour several
            // parts.
            if (x.Skin == name)
                {
                rend = x.gameObject.GetComponent<SpriteRenderer>();
                if (rend)
                    {
                    rend.color = _clr;
                    }
                }
            }
        }

    private void ChangeCustomObject(GameObject oldObject, GameObject newObject, string Name)
        {
        // The name, parent and local transform are read before destruction so the replacement
        // takes the same place in the hierarchy.
        string myname = oldObject.name;
        Transform par = oldObject.transform.parent;
        Vector3 pos = oldObject.transform.localPosition;
        Vector3 ang = oldObject.transform.localEulerAngles;
        Vector3 scale = oldObject.transform.localScale;
        CustomTag oldCT = null;
        // Skin is carried over to the new part so later colour passes by id still reach it.
        string skin = string.Empty;
        if (oldObject)
            {
            oldCT = oldObject.GetComponent<CustomTag>();
            if (oldCT)
                {
                skin = oldCT.Skin;
                }
            }
        // A ClothControl on the old part gets DeleteChilds before the part is destroyed, and one
        // on the new part gets ChildsSet with the shared parent.
        ClothControl oldCloth = oldObject.GetComponent<ClothControl>();
        if (oldCloth)
            {
            oldCloth.DeleteChilds();
            }

        // DestroyImmediate is needed because this also runs in edit mode, where Destroy is not
        // allowed.
        DestroyImmediate(oldObject);
        if (newObject == null)
            {
            // With no prefab, an empty GameObject carrying the old name takes the slot.
            Game.Last = new GameObject(myname);
            }
        else
            {
            Game.Last = Instantiate(newObject);
            }
        Game.Last.transform.parent = par;
        Game.Last.transform.localPosition = pos;
        Game.Last.transform.localEulerAngles = ang;
        Game.Last.transform.localScale = scale;

        Game.Last.name = myname;
        CustomTag newCT = Game.Last.GetComponent<CustomTag>();
        if (newCT)
            {
            // The tag's Name is forced to the slot name so FindCustom finds this part on later
            // passes even if the prefab's tag says otherwise.
            if (newCT.Name != Name)
                {
                newCT.Name = Name;
                }
            newCT.Skin = skin;
            }
        else
            {
            // Prefabs without a CustomTag get one added for the same reason.
            newCT = Game.Last.AddComponent(typeof(CustomTag)) as CustomTag;
            newCT.Name = Name;
            newCT.Skin = skin;
            }
        oldCloth = Game.Last.GetComponent<ClothControl>();
        if (oldCloth)
            {
            oldCloth.ChildsSet(par);
            }
        }

    /// <summary>
    /// Applies a "/"-separated list of keys to slots in order. For example, "Cap/-/Boots" sets slot
    /// 0 to Cap, keeps slot 1, and sets slot 2 to Boots. Entries past Core.Length are ignored, and
    /// an empty string sets every slot to "None".
    /// </summary>
    void WearGroup(string name)
        {

        int i = 0, j = 0;
        if (!Game.isEmpty(name))
            {
            string[] slots = name.Split("/"[0]);
            j = 0;
            for (i = 0; i < Core.Length; i++)
                {
                if (j >= slots.Length )
                    {
                    break;
                    }
                if (slots[j] != "-")
                    {
                    Core[i].slotName = slots[j];
                    }
                j++;
                }
            }
        else
            {
            for (i = 0; i < Core.Length; i++)
                {
                Core[i].slotName = "None";
                }
            }

        UpdateIt();

        }
    /// <summary>
    /// Expects "slot/key": for example, "Hair/Bun" sets every slot named Hair to Bun. Input without
    /// a "/" is ignored.
    /// </summary>
    void WearOne(string name)
        {
        if (Game.isEmpty(name))
            {
            return;
            }
        string[] slots = name.Split("/"[0]);
        if (slots.Length <= 1)
            {
            return;
            }
        for (int i = 0; i < Core.Length; i++)
            {
            if (Core[i].Name == slots[0])
                {
                Core[i].slotName = slots[1];
                }
            }
        UpdateIt();
        }
    /// <summary>
    /// Expects "id/r/g/b" in percent: for example, "Skin/100/80/60" gives (1.0, 0.8, 0.6) with
    /// alpha 1. Input with fewer than four parts is ignored.
    /// </summary>
    public void ColorOne(string name)
        {
        if (Game.isEmpty(name))
            {
            return;
            }
        string[] slots = name.Split("/"[0]);
        if (slots.Length < 4)
            {
            return;
            }
        for (int i = 0; i < Colors.Length; i++)
            {
            if (Colors[i].id == slots[0])
                {
                Colors[i].color = new Color(Game.ToInt(slots[1]) * 0.01f, Game.ToInt(slots[2]) * 0.01f, Game.ToInt(slots[3]) * 0.01f);
                }
            }
        UpdateIt();
        }



    /// <summary>
    /// For "custom" and "equip" menus, copies the current slot keys into MenuList.LastArray. For an
    /// NPC whose custom array length differs from Core, it first replaces that array with an empty
    /// one of matching length.
    /// </summary>
    public void GetArray(MenuList ML)
        {
        if (ML.Mode == "custom" || ML.Mode == "equip")
            {
            if ( dataType == "NPC" && dataNPC && dataNPC.custom.Length != Core.Length)
                {
                dataNPC.custom = new string[Core.Length];
                print("%%%%%% INIT: " + dataNPC.custom.Length + " " + dataNPC.gameObject.name  );
                }
            MenuList.LastArray = new string[Core.Length];
            for (int i = 0; i < MenuList.LastArray.Length; i++)
                {
                MenuList.LastArray[i] = Core[i].slotName;
                }
            }
        }
    public void SetArray(Button btn)
        {
       
        // The loop stops at the shorter of MenuNames and Core. Only slots at or after FirstSlot
        // take the menu's names, but every visited slot is copied into dataNPC.custom.
        if (btn.MASTER.Mode == "custom" && dataType == "NPC")
            {
            for (int i = 0; i < Core.Length; i++)
                {
                if (btn.MASTER.MenuNames.Length <= i)
                    {
                    break;
                    }
                if (Core.Length <= i)
                    {
                    break;
                    }
                if (i >= btn.MASTER.FirstSlot)
                    {
                    Core[i].slotName = btn.MASTER.MenuNames[i];
                    }
                dataNPC.custom[i] = Core[i].slotName;
                }
            UpdateIt();
            }
        // Body-part menus additionally store the chosen part in the hero's data.
        if (btn.MASTER.Mode == "Hair" || btn.MASTER.Mode == "Head" || btn.MASTER.Mode == "Body" || btn.MASTER.Mode == "Legs" || btn.MASTER.Mode == "Foots")
            {
            SetDataArray(btn.MASTER.Mode);
            }
        }
    public void SetDataArray(string _group)
        {
        if (_group == "Hair" || _group == "Head" || _group == "Body" || _group == "Legs" || _group == "Foots")
            {
            NPC anNPC = Data.it.GetNPCData("hero");
            if (anNPC)
                {
                    for (int i = 0; i < Core.Length; i++)
                    {
                    // Only the first slot named after the group is written, at the same index in
                    // the hero's custom array. A "None" key is stored as an empty string, and
                    // Core's own entry is changed to match.
                    if (_group == Core[i].Name )
                        {
                        if (Core[i].slotName == "None")
                            {
                            Core[i].slotName = string.Empty;
                            }
                        anNPC.custom[i] = Core[i].slotName;
                        break;
                        }
                    }
                }

            
            }
        
        }




    }
