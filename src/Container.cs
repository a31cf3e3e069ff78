/*
 * Keeps a list of item name strings with a capacity rule in AddItem. SaveIt stores them in Saver
 * as one '/'-joined string under a key, and LoadIt splits that string back, so both must use the
 * same key.
 */
using UnityEngine;
using UnityEngine.UI;

public class Container : MonoBehaviour
{
    public string SaveName;
    public string[] items;
    /// <summary>
    /// A value of 1 or less switches AddItem to single-slot mode, where the array holds at most one
    /// item.
    /// </summary>
    public int MaxItems = 32;
    public bool CheckItem(string _name)
    {
        bool _check = false;

        for (int i = 0;i < items.Length;i++)
        {
            if (items[i] == _name)
            {
                _check = true;
                break;
            }
        }

        return _check;
    }
    public bool AddItem(string _name)
    {
        // Above 1, adding fails once the length reaches MaxItems. Otherwise a copy one slot longer
        // is built with the new name last.
        if(MaxItems > 1)
        {
            //count
            if(items.Length >= MaxItems)
            {
                return false;
            }
            string[] _items = new string[items.Length+1];
            for(int i = 0;i < items.Length;i++)
            {
                _items[i] = items[i];
            }
            _items[_items.Length-1] =_name;
            items = _items;
            return true;
        }
        else
        {
            //solo
            if(items.Length == 1)
            {
                // In single-slot mode the existing item is overwritten, so this branch always
                // returns true.
                items[0] = _name;
                return true;
            }

            items = new string[] { _name };
            return true;
        }
    }
    public bool SaveIt(string name)
    {
        string _str = string.Empty;
        string _s = string.Empty;
        // Separators go only between entries, so {"a","b","c"} becomes "a/b/c".
        for(int i = 0;i < items.Length;i++)
        {
            if(i != items.Length-1)
            {
                _s = "/";
            }
            else
            {
                _s = string.Empty;
            }
            _str += items[i]+_s;
        }
        print("SAVE _TXT: "+_str+"<>"+name);
        Saver.SetString(name, _str);
        return true;
    }
    public bool LoadIt(string name)
    {
        string _str = Saver.GetString(name);
        // An empty saved string yields an empty array rather than one blank entry.
        items = Game.isEmpty(_str) ? new string[0] : _str.Split("/"[0]);
        print("LOAD _TXT: "+items+"<>"+name);
        return true;
    }
}
