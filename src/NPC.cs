/*
 * Holds an NPC's name, stats, item lists and appearance, where appearance is a set of custom part
 * strings and id-tagged colors. SaveIt writes parts and colors under two keys built from the given
 * name, and LoadIt restores them, converting color channels through Game.it. Start takes a
 * snapshot of the color list into testColor and colorId2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// Serializable so that arrays of it can be edited in the Unity inspector.
/// </summary>
[System.Serializable]
public class IdColor
{
	public string id;
	public Color color;
}
public class NPC : MonoBehaviour
{
	public string DebugText;
	//===========================================
    public string Name;
    [Header("Action")]
	public string Location;
	public string Job;
	public string Action;
    //===========================================
    [Header("Stats")]
    public int HP;
    public int MaxHP;
    public int Energy;
    public int MaxEnergy;
    public int Strength;
    public int Agility;
    public int Intelligence;
    public int Charisma;
    public int Agression;
    public int Reputation;
    public int Fame;
    public string[] skills;
    public string[] items;

    //===========================================
    [Header("Customization")]
    public string Body;
    public string[] custom;
    public IdColor[] color;
    public Color[] testColor;
    public IdColor[] colorId2;

    void Awake()
    {
        print(">>> Awake NPC <<< "+custom.Length+" "+gameObject.name);
    }
    void Start()
    {
		// The copies are made only here, so later changes to color, including those from LoadIt,
		// do not reach testColor or colorId2.
		testColor = new Color[color.Length];
		colorId2 = new IdColor[color.Length];
		for(int a = 0;a < color.Length;a++)
		{
			testColor[a] = color[a].color;
			colorId2[a] = new IdColor();
			colorId2[a].id = color[a].id;
			colorId2[a].color = color[a].color;
		}
    }
    public bool SaveIt(string name)
    {
        string _str = string.Empty;
        string _s = string.Empty;
        for(int i = 0;i < custom.Length;i++)
        {
            if(i != custom.Length-1)
            {
                _s = "/";
            }
            else
            {
                _s = string.Empty;
            }
            _str += custom[i]+_s;
        }
        Saver.SetString(name+"Cs", _str);
        _str = string.Empty;
        for(int i = 0;i < color.Length;i++)
        {
            if(i != color.Length-1)
            {
                _s = "/";
            }
            else
            {
                _s = string.Empty;
            }
            string _clr = Game.it.ColorHEX(color[i].color.r)+"*"+Game.it.ColorHEX(color[i].color.g)+"*"+Game.it.ColorHEX(color[i].color.b)+"*"+_s;
            _str += _clr;
        }

        Saver.SetString(name+"Clr", _str);
        return true;
    }
    public bool LoadIt(string name)
    {
        string _str = Saver.GetString(name+"Cs");
        // An empty saved string gives a one-element array holding an empty string.
        custom = _str.Split("/"[0]);

        //color
        _str = Saver.GetString(name+"Clr");
        print(">>> ##### LOAD COLOR: "+_str);
        string[] _colorList = _str.Split("/"[0]);
        // Only existing color entries change. The loop stops at the shorter list or at the first
        // entry with fewer than three parts, and alpha becomes 1.
        for(int i = 0;i < color.Length && i < _colorList.Length;i++)
        {
            string[] _clr = _colorList[i].Split("*"[0]);
            if(_clr.Length < 3) break;
            color[i].color = new Color(Game.it.HEXColor(_clr[0]),Game.it.HEXColor(_clr[1]),Game.it.HEXColor(_clr[2]));
            print("REAL COLOR: "+i+" "+color[i].color);
        }
        return true;
    }
}
