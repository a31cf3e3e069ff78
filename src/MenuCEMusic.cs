/*
 * Music gallery screen. Awake pauses the game's music and plays the selected clip on this screen's
 * own AudioSource. ToNext and ToBack step Num through 1 to Music.Length, wrapping at both ends.
 * SaveMusic turns the matching MusicForSave clip into WAV bytes and writes them to a folder under
 * the user's documents directory, replacing any file of the same name. OnDestroy stops this source
 * and restarts the game's music with Music[0].
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.IO;
using TMPro;

public class MenuCEMusic : MonoBehaviour
{
    public TMP_Text textObj;
    public TMP_Text textObj2;
    public TMP_Text textObj3;
    /// <summary>
    /// One-based index; both clip arrays are read at Num - 1.
    /// </summary>
    public int Num = 1;
    public AudioClip[] Music;
    public AudioSource AUDIO;
    public AudioClip[] MusicForSave;
    

    void Awake()
    {
        
        Game.NoCheckPlaySFX = true;
        Game.Music.Pause();
        PlayMusic();
        ReTextIt();

    }

    void Start()
    {
        AUDIO.loop = true;

        // MFX is a percentage: 75 gives a volume of 0.75, and zero or less mutes the source.
        int mfx = Game.I["MFX"];
        if (mfx <= 0) { AUDIO.mute = true; }
        else
        {
            if (AUDIO.mute) { AUDIO.mute = false; }
            AUDIO.volume = mfx * 0.01f;
        }
    }

    private void OnDestroy()
    {
        Game.NoCheckPlaySFX = false;
        if (AUDIO) AUDIO.Stop();
        
        if (Game.it && Game.Music && Music[0])
        {
            Game.Music.clip = Music[0];
            Game.Music.Play();
        }
    }

    public void ToNext()
    {
        Num++;
        if (Num > Music.Length) Num = 1;
        PlayMusic();
        ReTextIt();
    }

    public void ToBack()
    {
        Num--;
        if (Num < 1) Num = Music.Length;
        PlayMusic();
        ReTextIt();
    }

    void PlayMusic()
    {
        AUDIO.clip = Music[Num - 1];
        textObj3.text = Lang.T("Music") + ": " + Lang.T("Music") + " " + Num + ".wav";
        AUDIO.Play();
    }

    public void ReTextIt()
    {
        textObj.text = Num + "/" + Music.Length;
    }

    public void SaveMusic()
    {
        // Uses the same index as Music, so MusicForSave needs at least as many entries as Music.
        AudioClip ac = MusicForSave[Num - 1];

        byte[] bt = Statics.ClipToWav(ac);

        var myFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        myFolder = Path.Combine(myFolder, "My Games/DalvetraEntertainment/SavingClicklandia");
        if (!Directory.Exists(myFolder)) Directory.CreateDirectory(myFolder);

        string name = Lang.T("Music") + " " + Num + ".wav";
        string fullpath = Path.Combine(myFolder, name);
        string path = fullpath.Replace(@"\", @"/");
        textObj2.text = Lang.T("File Saved to") + " " + path;
        // Any existing file is removed before the new bytes are written.
        if (File.Exists(fullpath)) { File.Delete(fullpath); }
        File.WriteAllBytes(fullpath, bt);
    }

}
