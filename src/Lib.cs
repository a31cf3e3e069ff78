/*
 * Name registry for assets. Init copies the inspector arrays of prefabs, sounds, other objects and
 * sprites into static dictionaries keyed by asset name, and the static lookups return null for
 * unknown names. Init fills them only when Lib.it is unset, so the first Lib to call it becomes
 * Lib.it and later calls return at once.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Lib : MonoBehaviour
    {
    public MyList[] items;

    /// <summary>
    /// Static, so these maps are shared by every Lib and by Customizer's lookups, and they persist
    /// across scene loads.
    /// </summary>
    public static Dictionary<string, GameObject> obj = new Dictionary<string, GameObject>(); // PREFABS

    public static Lib it;
    public AudioClip[] Sounds;
    public static Dictionary<string, AudioClip> sfx = new Dictionary<string, AudioClip>();
    public GameObject[] Other;
    public static Dictionary<string, GameObject> other = new Dictionary<string, GameObject>();
    public Sprite[] Sprites;
    public static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public void Init()
        {
        if (it)
            {
            return;
            }
        it = this;

        // Only obj is cleared here; the other maps keep earlier entries, and their ContainsKey
        // checks stop duplicate names from throwing.
        obj.Clear();
        for (int i = 0; i < items.Length; i++)
            {
            for (int j = 0; j < items[i].list.Length; j++)
                {
                string txt = items[i].list[j].name;
                if (! obj.ContainsKey(txt))
                    {
                    obj.Add(txt, items[i].list[j]);
                    }
                else
                    {
                    // A duplicate prefab name keeps the first entry and logs the group and slot
                    // indices of the skipped one.
                    print(">>> Warning!!! " + txt + " is INITIATED! Group>>" + i + " Slot>>" + j);
                    }
                }
            }

        for (int i=0; i < Sounds.Length; i++)
            {
            // Null sounds and sounds with empty names are skipped.
            if (Sounds[i] && ! Game.isEmpty(Sounds[i].name) && !sfx.ContainsKey(Sounds[i].name))
                {
                sfx.Add(Sounds[i].name, Sounds[i]);
                }
            }

        for (int i = 0; i < Other.Length; i++)
            {
            if (Other[i])
                {
                if (!other.ContainsKey(Other[i].name))
                    {
                    other.Add(Other[i].name, Other[i]);
                    }
                }
            }
        for (int i = 0; i < Sprites.Length; i++)
            {
            if (Sprites[i])
                {
                if (!sprites.ContainsKey(Sprites[i].name))
                    {
                    sprites.Add(Sprites[i].name, Sprites[i]);
                    }
                }
            }

        }
    public static AudioClip SFX(string txt)
        {
        // The ContainsKey check makes a missing name return null instead of throwing.
        if (sfx.ContainsKey(txt))
            {
            return sfx[txt];
            }
        return null;
        }
    public static GameObject OTHER(string txt)
        {
        if (other.ContainsKey(txt))
            {
            return other[txt];
            }
       return null;
        }
    public static Sprite SPRITE(string txt)
        {
        if (sprites.ContainsKey(txt))
            {
            return sprites[txt];
            }
        return null;
        }
    public static GameObject OBJ(string txt)
        {
        if (obj.ContainsKey(txt))
            {
            return obj[txt];
            }
        return null;
        }
    }
