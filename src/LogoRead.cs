/*
 * Plays a sequence of logo images loaded from the streaming assets folder on the given renderer.
 * Each logo fades in, holds, then fades out, and after the last one the component calls
 * Game.it.LoadLEVEL with FirstLevel. Start loads the textures and shows the first one fully
 * transparent. Update runs a small state machine in Mode ("on", "delay", "off") and advances
 * CurrentLogo after each fade-out, while Escape or a left click jumps straight to fading out the
 * current logo.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class LogoRead : MonoBehaviour
{
    /// <summary>
    /// Replaced by the files listed in Logo.txt when at least one of them loads; otherwise the
    /// array assigned in the inspector is kept.
    /// </summary>
    public Texture2D[] logo;
    private int CurrentLogo = 0;

    string Mode = "on";
    private float Alpha = 0;
    private float timer;

    public Renderer rend;
    public string FirstLevel = "TITLE";

    void Start()
    {
        ReadAllLogosFromFiles();

        // With nothing to show, the level loads at once and this component stops updating.
        if (logo.Length <= 0) { Game.it.LoadLEVEL(FirstLevel, string.Empty); this.enabled = false; }
        else
        {
            rend.material.mainTexture = logo[0];
            rend.material.color = new Color(1f, 1f, 1f, 0);
        }
    }
    void Update()
    {
        // Checked before the switch, so a press during fade-in or hold starts the fade-out from
        // the current alpha on this same frame.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
        {
            Mode = "off";
        }

        switch (Mode)
        {
            case "on":
                // A rate of 2.5 per second makes a full fade take 0.4 seconds.
                Alpha += 2.5f * Time.deltaTime;
                if (Alpha >= 1)
                {
                    // The logo holds for 1.5 seconds, measured against Time.time.
                    timer = Time.time + 1.5f;
                    Alpha = 1;
                    Mode = "delay";
                }
                rend.material.color = new Color(1f, 1f, 1f, Alpha);
                break;
            case "delay": if (timer <= Time.time) { Mode = "off"; } break;
            case "off":
                Alpha -= 2.5f * Time.deltaTime;
                if (Alpha <= 0)
                {
                    Alpha = 0;
                    CurrentLogo++;
                    // After the last logo the level loads and Update stops, so the index never
                    // reads past the array.
                    if (logo.Length <= CurrentLogo) { Game.it.LoadLEVEL(FirstLevel, string.Empty); this.enabled = false; }
                    else
                    {
                        Mode = "on";
                        rend.material.mainTexture = logo[CurrentLogo];
                        rend.material.color = new Color(1f, 1f, 1f, Alpha);
                    }
                }
                else
                {
                    rend.material.mainTexture = logo[CurrentLogo];
                    rend.material.color = new Color(1f, 1f, 1f, Alpha);
                }
                break;
        }
    }

    void ReadAllLogosFromFiles()
    {
        string filepath = Path.Combine(Application.streamingAssetsPath, "Logo/Logo.txt");

        // Logo.txt must exist; File.ReadAllText throws if it does not.
        string fileText = File.ReadAllText(filepath);
        fileText = fileText.Replace("\r", string.Empty);
        string[] lines = fileText.Split('\n');
        string fp = string.Empty;
        List<Texture2D> texs = new List<Texture2D>();

        for (int i = 0; i < lines.Length; i++)
        {
            if (!Game.isEmpty(lines[i]))
            {
                // Each non-empty line is a file name inside the Logo folder; files that do not
                // exist are skipped.
                fp = Path.Combine(Application.streamingAssetsPath, "Logo/" + lines[i]);
                if (File.Exists(fp))
                {
                    byte[] datos = File.ReadAllBytes(fp);
                    // LoadImage replaces the 2x2 size with the size of the decoded image.
                    Texture2D tx = new Texture2D(2, 2);
                    tx.LoadImage(datos);
                    texs.Add(tx);
                }
            }
        }
        if (texs.Count > 0) { logo = texs.ToArray(); }
    }

}
