/*
 * Loads a translation table and a number-formatting mode from the streaming assets folder when the
 * component wakes, and shares them through static members. Lang.txt names the language file, and
 * each line of that file has the form "key#text"; lines starting with "#" are skipped. T looks up
 * a key, and SetNumDots formats integers with digit-group separators chosen by DotMode.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;

public class Lang : MonoBehaviour
{
    /// <summary>
    /// Shared across all Lang instances; a key keeps its first value.
    /// </summary>
    public static Dictionary<string, string> S = new Dictionary<string, string>();
    public static string DotMode = string.Empty;

    void Awake()
    {
        string filepath = Path.Combine(Application.streamingAssetsPath, "DMode.txt");
        if (File.Exists(filepath))
        {
            // Read even when no language file is set, so number formatting works without
            // translations.
            DotMode = File.ReadAllText(filepath).Trim();
        }

        string lanf = Path.Combine(Application.streamingAssetsPath, "Lang.txt");
        string lang = string.Empty;
        if (File.Exists(lanf)) 
        {
            lang = File.ReadAllText(lanf).Trim();
            // Lang.txt holds a file name, resolved relative to the streaming assets folder.
            lanf = Path.Combine(Application.streamingAssetsPath, lang); 
        }
        else { return; }

        if (File.Exists(lanf))
        {
            string fileText = File.ReadAllText(lanf);
            // Removing carriage returns lets files with Windows line endings split cleanly on
            // newlines.
            fileText = fileText.Replace("\r", string.Empty);
            string[] lines = fileText.Split('\n');
            string[] pair;
            for (int i = 0; i < lines.Length; i++)
            {
                if (!Game.isEmpty(lines[i]))
                {
                    if (lines[i].Substring(0, 1) != "#")
                    {
                        // Only the first two fields count, so text after a second # in a line is
                        // dropped; lines without # are ignored.
                        pair = lines[i].Split('#');
                        if(pair.Length > 1)
                        {
                            if (!S.ContainsKey(pair[0]))
                            {
                                S.Add(pair[0], pair[1]);
                            }
                            else { print("DOUBLE WORD: " + i + " " + pair[0] + "  ... " + pair[1]); }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Missing keys come back unchanged, so untranslated text shows as its key.
    /// </summary>
    public static string T(string _txt)
    {
        if (S.ContainsKey(_txt)) { _txt = S[_txt]; return _txt; }
        return _txt;
    }

    /// <summary>
    /// Groups digits in threes from the right using the mode's separator. With "space", 12345
    /// becomes "12 345". With "9999", 12345 becomes "12.345", but 5000 stays "5000" because the
    /// separator stays empty. Any other mode returns the plain number.
    /// </summary>
    public static string SetNumDots(int _num)
    {
        string ch = string.Empty;
        switch (DotMode)
        {
            case "space": if (_num > 999) { ch = " "; } break;
            case "9999": if (_num > 9999) { ch = "."; } break;
            default: return string.Empty + _num;
        }
        string numstr = string.Empty + _num;
        string s = string.Empty;
        for (int i = numstr.Length - 1; i >= 0; i--)
        {
            s = numstr[i] + s;
            if ((numstr.Length - i) % 3 == 0 && i != 0) { s = ch + s; }
        }
        return s;
    }
}
