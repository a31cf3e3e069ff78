/*
 * Holds the game's input bindings as static Unity input-name strings and routes input reads
 * through them. DEVICE selects the keyboard (0) or a joystick layout, and it changes how labels,
 * axes, rebinding and saving behave. Rebinding works by calling SetKEY each frame. SetKEY polls
 * CheckKEY and keeps the old binding until a press arrives. Two static flags gate reads: JamAll
 * silences GetKey, GetKeyDown, GetKeyUp and GetAxis until the action keys are released, and
 * JamAxis makes keyboard axes read 0 until every direction key is released. SAVEKEYS and LOADKEYS
 * store the bindings through Saver under a prefix the caller chooses.
 */
using UnityEngine;
using TMPro;

public class Key : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later instances leave it and the static bindings untouched.
    /// </summary>
    public static Key it;
    public static int HELP = 1;
    /// <summary>
    /// 0 means keyboard; any other value takes the joystick paths, and GetKeys has label entries
    /// for 1, 2 and 3.
    /// </summary>
    public static int DEVICE = 0;
    /// <summary>
    /// Each binding holds a name passed straight to Input.GetKey, such as "z" or "joystick button
    /// 2".
    /// </summary>
    public static string KEYUP, KEYDOWN, KEYLEFT, KEYRIGHT, KEYACT, KEYSTRIKE, KEYJUMP, KEYMAP, KEYSKILL;
    /// <summary>
    /// Changes each time a preset is applied through Updater; after the first step it stays within
    /// 1..100000.
    /// </summary>
    public static int UpdateID = 0;
    /// <summary>
    /// Set by SetJam and cleared by NoJam once none of the action, strike, jump or map bindings is
    /// held.
    /// </summary>
    public static bool JamAll = false;
    public static float X, Y;
    /// <summary>
    /// Keyboard key names that CheckKEY scans in order when rebinding; if several go down in the
    /// same frame, the earliest entry wins. It must be assigned before CheckKEY runs with DEVICE 0.
    /// </summary>
    public string[] AllKeys;
    /// <summary>
    /// Set during keyboard rebinding so the key just pressed does not also steer; keyboard axes
    /// read 0 until every direction key and arrow key is up.
    /// </summary>
    public static bool JamAxis = false;

    public void Awake()
    {
        // A second Key object returns here, so it does not reset bindings that are already in use.
        if (it) { return; }
        it = this;
        // Runs on the first Awake, so any bindings set before this point are replaced with
        // keyboard defaults.
        Defaults();
    }

    public static void Updater()
    {
        UpdateID++;
        // Wraps 100001 back to 1, so the value never returns to 0 after the first step.
        if (UpdateID > 100000) { UpdateID = 1; }
    }

    public static void Defaults()
    {
        HELP = 1;
        DEVICE = 0;
        DefaultKeys();
    }

    public static void DefaultKeys()
    {
        // Presets leave DEVICE as it is; only the binding strings and UpdateID change.
        Updater();
        KEYUP = "up"; KEYDOWN = "down"; KEYLEFT = "left"; KEYRIGHT = "right";
        KEYACT = "z"; KEYSTRIKE = "x"; KEYJUMP = "c"; KEYMAP = "s"; KEYSKILL = "d";
    }

    public static void DefaultPS4()
    {
        Updater();
        // When DEVICE is non-zero, GetAxis and GetMenuAxis read the Horizontal and Vertical axes
        // rather than these direction bindings.
        KEYUP = "u"; KEYDOWN = "d"; KEYLEFT = "l"; KEYRIGHT = "r";
        KEYACT = "joystick button 2"; KEYSTRIKE = "joystick button 0"; KEYJUMP = "joystick button 1"; KEYMAP = "joystick button 5"; KEYSKILL = "joystick button 4";
    }

    public static void DefaultXBox()
    {
        Updater();
        KEYUP = "u"; KEYDOWN = "d"; KEYLEFT = "l"; KEYRIGHT = "r";
        KEYACT = "joystick button 2"; KEYSTRIKE = "joystick button 0"; KEYJUMP = "joystick button 1"; KEYMAP = "joystick button 5"; KEYSKILL = "joystick button 4";
    }

    public static void DefaultPad()
    {
        Updater();
        KEYUP = "u"; KEYDOWN = "d"; KEYLEFT = "l"; KEYRIGHT = "r";
        KEYACT = "joystick button 3"; KEYSTRIKE = "joystick button 2"; KEYJUMP = "joystick button 1"; KEYMAP = "joystick button 5"; KEYSKILL = "joystick button 4";
    }

    public string GetKeys(string name)
    {
        // Keyboard mode shortens Unity key names to short labels; unlisted names such as "z" come
        // back unchanged.
        if (DEVICE == 0)
        {
            switch (name)
            {
                case "delete": return "Del";
                case "insert": return "Ins";
                case "home": return "Hom";
                case "end": return "End";
                case "page up": return "PgU";
                case "page down": return "PgD";
                case "up": return "Up";
                case "down": return "Down";
                case "left": return "Left";
                case "right": return "Rigt";
                case "left shift": return "LSh";
                case "right shift": return "RSh";
                case "left ctrl": return "LCt";
                case "right ctrl": return "RCt";
                case "left alt": return "LAl";
                case "right alt": return "RAl";
                case "space": return "Spc";
                default: return name;
            }
        }
        else
        {
            // Joystick mode reduces the binding to its button number and looks up "DEVICE>number".
            // For example, DEVICE 2 with "joystick button 3" gives "2>3" and the label "Y", while
            // DEVICE 1 with button 9 falls to the default and gives "B9".
            string n = SaveKEY(name);
            switch (DEVICE + ">" + n)
            {
                case "1>0": return string.Empty;
                case "1>1": return string.Empty;
                case "1>2": return string.Empty;
                case "1>3": return string.Empty;
                case "1>4": return "L1";
                case "1>5": return "R1";
                case "1>6": return "Sh";
                case "1>7": return "Op";
                case "2>0": return "A";
                case "2>1": return "B";
                case "2>2": return "X";
                case "2>3": return "Y";
                case "2>4": return "LB";
                case "2>5": return "RB";
                case "2>6": return string.Empty;
                case "2>7": return string.Empty;
                case "3>4": return "L1";
                case "3>5": return "R1";
                default: return "B" + n;
            }
        }
    }

    /// <summary>
    /// Maps an action name to the display label of its current binding. Names are case-sensitive
    /// ("up", "Action", "Skill" and so on), and unknown names give null.
    /// </summary>
    public string GetKEY(string name)
    {
        switch (name)
        {
            case "up": return GetKeys(KEYUP);
            case "down": return GetKeys(KEYDOWN);
            case "left": return GetKeys(KEYLEFT);
            case "right": return GetKeys(KEYRIGHT);
            case "Action": return GetKeys(KEYACT);
            case "Strike": return GetKeys(KEYSTRIKE);
            case "Jump": return GetKeys(KEYJUMP);
            case "Map": return GetKeys(KEYMAP);
            case "Skill": return GetKeys(KEYSKILL);
        }
        return null;
    }

    /// <summary>
    /// Takes the same action names as GetKEY but returns the raw binding string; unknown names also
    /// give null.
    /// </summary>
    public string GetBUTTON(string name)
    {
        switch (name)
        {
            case "up": return KEYUP;
            case "down": return KEYDOWN;
            case "left": return KEYLEFT;
            case "right": return KEYRIGHT;
            case "Action": return KEYACT;
            case "Strike": return KEYSTRIKE;
            case "Jump": return KEYJUMP;
            case "Map": return KEYMAP;
            case "Skill": return KEYSKILL;
        }
        return null;
    }

    /// <summary>
    /// CheckKEY returns the current binding when nothing was pressed, so repeated calls keep it
    /// until the frame a press arrives. Unknown names change nothing.
    /// </summary>
    public void SetKEY(string name)
    {
        switch (name)
        {
            case "up": KEYUP = CheckKEY(name, KEYUP); break;
            case "down": KEYDOWN = CheckKEY(name, KEYDOWN); break;
            case "left": KEYLEFT = CheckKEY(name, KEYLEFT); break;
            case "right": KEYRIGHT = CheckKEY(name, KEYRIGHT); break;
            case "Action": KEYACT = CheckKEY(name, KEYACT); break;
            case "Strike": KEYSTRIKE = CheckKEY(name, KEYSTRIKE); break;
            case "Jump": KEYJUMP = CheckKEY(name, KEYJUMP); break;
            case "Map": KEYMAP = CheckKEY(name, KEYMAP); break;
            case "Skill": KEYSKILL = CheckKEY(name, KEYSKILL); break;
        }
    }

    /// <summary>
    /// Returns the newly pressed input name, or def when nothing usable went down this frame.
    /// </summary>
    public string CheckKEY(string name, string def)
    {
        if (DEVICE == 0)
        {
            for (int i = 0; i < AllKeys.Length; i++)
            {
                if (Input.GetKeyDown(AllKeys[i]))
                {
                    // Set even when the press is rejected below, so any key pressed during
                    // keyboard rebinding blocks the keyboard axes until the direction keys are
                    // released.
                    JamAxis = true;
                    // Direction bindings accept non-arrow keys or their own arrow key, but not a
                    // different arrow: binding "up" to the left arrow returns def. Every other
                    // action rejects all four arrow keys.
                    if (name == "up" || name == "down" || name == "left" || name == "right")
                    {
                        if (AllKeys[i] != name)
                        {
                            if (AllKeys[i] == "up" || AllKeys[i] == "down" || AllKeys[i] == "left" || AllKeys[i] == "right")
                            { return def; }
                        }
                    }
                    else
                    {
                        if (AllKeys[i] == "up" || AllKeys[i] == "down" || AllKeys[i] == "left" || AllKeys[i] == "right")
                        { return def; }
                    }
                    return AllKeys[i];
                }
            }
            return def;
        }
        else
        {
            // Joystick mode checks buttons 0 to 19 of the first joystick in ascending order, so
            // the lowest pressed button wins. It places no per-action limit and does not set
            // JamAxis.
            if (Input.GetKeyDown(KeyCode.Joystick1Button0)) { return "joystick button 0"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button1)) { return "joystick button 1"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button2)) { return "joystick button 2"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button3)) { return "joystick button 3"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button4)) { return "joystick button 4"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button5)) { return "joystick button 5"; }

            if (Input.GetKeyDown(KeyCode.Joystick1Button6)) { return "joystick button 6"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button7)) { return "joystick button 7"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button8)) { return "joystick button 8"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button9)) { return "joystick button 9"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button10)) { return "joystick button 10"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button11)) { return "joystick button 11"; }

            if (Input.GetKeyDown(KeyCode.Joystick1Button12)) { return "joystick button 12"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button13)) { return "joystick button 13"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button14)) { return "joystick button 14"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button15)) { return "joystick button 15"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button16)) { return "joystick button 16"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button17)) { return "joystick button 17"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button18)) { return "joystick button 18"; }
            if (Input.GetKeyDown(KeyCode.Joystick1Button19)) { return "joystick button 19"; }
            return def;
        }
    }

    /// <summary>
    /// Turns a joystick binding into its bare button number for storage or label lookup. In
    /// keyboard mode, and for names outside buttons 0 to 19, the name passes through unchanged.
    /// Both this and LoadKEY read DEVICE at call time.
    /// </summary>
    public static string SaveKEY(string name)
    {
        if (DEVICE == 0) { return name; }
        switch (name)
        {
            case "joystick button 0": return "0";
            case "joystick button 1": return "1";
            case "joystick button 2": return "2";
            case "joystick button 3": return "3";
            case "joystick button 4": return "4";
            case "joystick button 5": return "5";
            case "joystick button 6": return "6";
            case "joystick button 7": return "7";
            case "joystick button 8": return "8";
            case "joystick button 9": return "9";
            case "joystick button 10": return "10";
            case "joystick button 11": return "11";
            case "joystick button 12": return "12";
            case "joystick button 13": return "13";
            case "joystick button 14": return "14";
            case "joystick button 15": return "15";
            case "joystick button 16": return "16";
            case "joystick button 17": return "17";
            case "joystick button 18": return "18";
            case "joystick button 19": return "19";
        }
        return name;
    }
    /// <summary>
    /// Reverses SaveKEY, so "7" becomes "joystick button 7" when DEVICE is non-zero; DEVICE must
    /// already hold the saved device.
    /// </summary>
    public static string LoadKEY(string name)
    {
        if (DEVICE == 0) { return name; }
        switch (name)
        {
            case "0": return "joystick button 0";
            case "1": return "joystick button 1";
            case "2": return "joystick button 2";
            case "3": return "joystick button 3";
            case "4": return "joystick button 4";
            case "5": return "joystick button 5";
            case "6": return "joystick button 6";
            case "7": return "joystick button 7";
            case "8": return "joystick button 8";
            case "9": return "joystick button 9";
            case "10": return "joystick button 10";
            case "11": return "joystick button 11";
            case "12": return "joystick button 12";
            case "13": return "joystick button 13";
            case "14": return "joystick button 14";
            case "15": return "joystick button 15";
            case "16": return "joystick button 16";
            case "17": return "joystick button 17";
            case "18": return "joystick button 18";
            case "19": return "joystick button 19";
        }
        return name;
    }

    /// <summary>
    /// Rounds the axis to -1, 0 or 1.
    /// </summary>
    public static int GetMenuAxisRaw(string name) { return Mathf.RoundToInt(GetMenuAxis(name)); }
    public static float GetMenuAxis(string name)
    {
        // In joystick mode the arrow keys override, left before right and up before down;
        // otherwise the smoothed Input.GetAxis value is returned. Unlike GetAxis, this method
        // never consults JamAll.
        if (DEVICE != 0)
        {
            switch (name)
            {
                case "Horizontal": if (Input.GetKey("left")) { return -1; } else if (Input.GetKey("right")) { return 1; } break;
                case "Vertical": if (Input.GetKey("up")) { return 1; } else if (Input.GetKey("down")) { return -1; } break;
            }
            return Input.GetAxis(name);
        }
        else
        {
            // When both directions are held, left wins over right and down wins over up. Names
            // other than Horizontal and Vertical give 0.
            if (!JamAxis)
            {
                switch (name)
                {
                    case "Horizontal":
                        if (Input.GetKey(KEYLEFT) || Input.GetKey("left")) { return -1; } else if (Input.GetKey(KEYRIGHT) || Input.GetKey("right")) { return 1; }
                        break;
                    case "Vertical":
                        if (Input.GetKey(KEYDOWN) || Input.GetKey("down")) { return -1; } else if (Input.GetKey(KEYUP) || Input.GetKey("up")) { return 1; }
                        break;
                }
            }
            else
            {
                // While JamAxis is set the result is 0, including on the call that clears it,
                // because JamAxis only drops once all bound and arrow direction keys are up.
                if (!Input.GetKey(KEYLEFT) && !Input.GetKey(KEYRIGHT) && !Input.GetKey("left") && !Input.GetKey("right") &&
                    !Input.GetKey(KEYUP) && !Input.GetKey(KEYDOWN) && !Input.GetKey("up") && !Input.GetKey("down"))
                {
                    JamAxis = false;
                }

            }
            return 0;
        }
    }

    /// <summary>
    /// Applies the same rounding as GetMenuAxisRaw, here over GetAxis.
    /// </summary>
    public static int GetAxisRaw(string name) { return Mathf.RoundToInt(GetAxis(name)); }
    public static float GetAxis(string name)
    {
        // JamAll gates gameplay axes in both modes; NoJam may clear it as a side effect.
        if (!NoJam()) { return 0; }
        if (DEVICE != 0)
        {
            // Joystick mode uses the unsmoothed axis and ignores the direction bindings.
            return Input.GetAxisRaw(name);
        }
        else
        {
            // Uses the same keyboard logic and JamAxis release rule as GetMenuAxis.
            if (!JamAxis)
            {
                switch (name)
                {
                    case "Horizontal":
                        if (Input.GetKey(KEYLEFT) || Input.GetKey("left")) { return -1; } else if (Input.GetKey(KEYRIGHT) || Input.GetKey("right")) { return 1; }
                        break;
                    case "Vertical":
                        if (Input.GetKey(KEYDOWN) || Input.GetKey("down")) { return -1; } else if (Input.GetKey(KEYUP) || Input.GetKey("up")) { return 1; }
                        break;
                }
            }
            else
            {
                if (!Input.GetKey(KEYLEFT) && !Input.GetKey(KEYRIGHT) && !Input.GetKey("left") && !Input.GetKey("right") &&
                    !Input.GetKey(KEYUP) && !Input.GetKey(KEYDOWN) && !Input.GetKey("up") && !Input.GetKey("down"))
                {
                    JamAxis = false;
                }

            }
            return 0;
        }
    }

    /// <summary>
    /// Returns true only on a frame where some key went down while none of these is held: mouse
    /// button 0, Escape, or any bound or arrow direction key.
    /// </summary>
    public bool CheckAnyKey()
    {
        if (Input.GetMouseButton(0) || Input.GetKey(KEYLEFT) || Input.GetKey(KEYRIGHT) || Input.GetKey("left") || Input.GetKey("right")) { return false; }
        if (Input.GetKey("escape") || Input.GetKey(KEYUP) || Input.GetKey(KEYDOWN) || Input.GetKey("up") || Input.GetKey("down")) { return false; }
        if (Input.anyKeyDown) { return true; }
        return false;
    }
    /// <summary>
    /// Checks the action, strike, jump and map bindings only; KEYSKILL is not included, so holding
    /// it does not keep JamAll set.
    /// </summary>
    public static bool MyAnyKey()
    {
        if (Input.GetKey(KEYACT) || Input.GetKey(KEYSTRIKE) || Input.GetKey(KEYJUMP) || Input.GetKey(KEYMAP)) { return true; }
        return false;
    }

    public static void LOADKEYS(string name)
    {
        // The KEYUP entry alone decides whether a save exists; without it, keyboard defaults are
        // applied.
        if (!Saver.HasKey(name + "KEYUP"))
        {
            Defaults();
            HELP = 1;
            return;
        }
        HELP = Saver.GetInt(name + "HELP");
        // DEVICE is read before the bindings because LoadKEY consults it to turn stored numbers
        // back into joystick names.
        DEVICE = Saver.GetInt(name + "DEVICE");
        KEYUP = LoadKEY(Saver.GetString(name + "KEYUP"));
        KEYDOWN = LoadKEY(Saver.GetString(name + "KEYDOWN"));
        KEYLEFT = LoadKEY(Saver.GetString(name + "KEYLEFT"));
        KEYRIGHT = LoadKEY(Saver.GetString(name + "KEYRIGHT"));
        KEYACT = LoadKEY(Saver.GetString(name + "KEYACT"));
        KEYSTRIKE = LoadKEY(Saver.GetString(name + "KEYSTRIKE"));
        KEYJUMP = LoadKEY(Saver.GetString(name + "KEYJUMP"));
        KEYMAP = LoadKEY(Saver.GetString(name + "KEYMAP"));
        KEYSKILL = LoadKEY(Saver.GetString(name + "KEYSKILL"));
    }

    /// <summary>
    /// Each value is stored under the prefix plus the field name, so prefix "P1" gives "P1KEYACT".
    /// Joystick bindings are stored as bare numbers through SaveKEY.
    /// </summary>
    public static void SAVEKEYS(string name)
    {
        Saver.SetInt(name + "HELP", HELP);
        Saver.SetInt(name + "DEVICE", DEVICE);
        Saver.SetString(name + "KEYUP", SaveKEY(KEYUP));
        Saver.SetString(name + "KEYDOWN", SaveKEY(KEYDOWN));
        Saver.SetString(name + "KEYLEFT", SaveKEY(KEYLEFT));
        Saver.SetString(name + "KEYRIGHT", SaveKEY(KEYRIGHT));
        Saver.SetString(name + "KEYACT", SaveKEY(KEYACT));
        Saver.SetString(name + "KEYSTRIKE", SaveKEY(KEYSTRIKE));
        Saver.SetString(name + "KEYJUMP", SaveKEY(KEYJUMP));
        Saver.SetString(name + "KEYMAP", SaveKEY(KEYMAP));
        Saver.SetString(name + "KEYSKILL", SaveKEY(KEYSKILL));
    }
    /// <summary>
    /// Removes the same eleven entries that SAVEKEYS writes.
    /// </summary>
    public static void DELETEKEYS(string name)
    {
        Saver.DeleteKey(name + "HELP");
        Saver.DeleteKey(name + "DEVICE");
        Saver.DeleteKey(name + "KEYUP");
        Saver.DeleteKey(name + "KEYDOWN");
        Saver.DeleteKey(name + "KEYLEFT");
        Saver.DeleteKey(name + "KEYRIGHT");
        Saver.DeleteKey(name + "KEYACT");
        Saver.DeleteKey(name + "KEYSTRIKE");
        Saver.DeleteKey(name + "KEYJUMP");
        Saver.DeleteKey(name + "KEYMAP");
        Saver.DeleteKey(name + "KEYSKILL");
    }

    /// <summary>
    /// These wrappers over Unity's Input return false while NoJam reports a jam.
    /// </summary>
    public static bool GetKey(string btn)
    {
        if (!NoJam()) { return false; }
        return Input.GetKey(btn);
    }
    public static bool GetKeyDown(string btn)
    {
        if (!NoJam()) { return false; }
        return Input.GetKeyDown(btn);
    }
    public static bool GetKeyUp(string btn)
    {
        if (!NoJam()) { return false; }
        return Input.GetKeyUp(btn);
    }

    /// <summary>
    /// Clears JamAll on the first call that finds none of MyAnyKey's bindings held, so a jam lasts
    /// until those keys are released and some gated read happens.
    /// </summary>
    public static bool NoJam()
    {
        if (!JamAll) { return true; }
        if (!MyAnyKey()) { JamAll = false; return true; }
        return false;
    }

    /// <summary>
    /// Starts a jam, which NoJam ends once the action keys are up.
    /// </summary>
    public static void SetJam()
    {
        JamAll = true;
    }

}
