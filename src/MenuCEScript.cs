/*
 * Wallpaper gallery screen that shows Arts[Num - 1] on a sprite renderer; ToNext and ToBack cycle
 * through the array with wraparound. Awake loads an optional logo PNG from the streaming assets
 * folder. SaveArt copies the shown sprite's texture, blends the logo into its lower-left corner,
 * encodes the result as PNG, and writes it to a folder under the user's documents directory,
 * replacing any file of the same name.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.IO;
using TMPro;

public class MenuCEScript : MonoBehaviour
{
    public TMP_Text textObj;
    public TMP_Text textObj2;
    public SpriteRenderer rend;
    public Sprite[] Arts;

    public int Num = 1;

    private Texture2D MiniLogoTexture;

    void Awake()
    {

        GetTextureLogo();
        ReTextIt();

    }

    void GetTextureLogo()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "CE/MiniLogo.png");
        if (File.Exists(path))
        {
                byte[] bt = File.ReadAllBytes(path);
                // The 2x2 size is only a placeholder, because LoadImage resizes the texture to the
                // PNG's dimensions; if the file is absent, MiniLogoTexture stays null.
                MiniLogoTexture = new Texture2D(2, 2);
                
                MiniLogoTexture.LoadImage(bt);
        }

    }

    /// <summary>
    /// Changes background in place and returns that same texture. Only pixels inside the
    /// watermark's rectangle from the start position are touched, clipped at the background's
    /// edges. Each pixel is lerped by the watermark's alpha: 1 replaces the background pixel, 0
    /// keeps it, and 0.5 averages the two. Both textures must be readable for GetPixel and
    /// SetPixel.
    /// </summary>
    public static Texture2D AddLogoWatermark(Texture2D background, Texture2D watermark, int startPositionX, int startPositionY)
    {
        
        for (int x = startPositionX; x < background.width; x++)
        {
            for (int y = startPositionY; y < background.height; y++)
            {
                if ((x - startPositionX) < watermark.width && (y - startPositionY) < watermark.height)
                {
                    Color bgColor = background.GetPixel(x, y);
                    Color wmColor = watermark.GetPixel(x - startPositionX, y - startPositionY);

                    Color final_color = Color.Lerp(bgColor, wmColor, wmColor.a / 1.0f);

                    background.SetPixel(x, y, final_color);
                }
            }
        }
        return background;
    }

    public void ToNext()
    {
        Num++;
        if (Num > Arts.Length) Num = 1;
        rend.sprite = Arts[Num - 1];
        ReTextIt();
    }

    public void ToBack()
    {
        Num--;
        if (Num < 1) Num = Arts.Length;
        rend.sprite = Arts[Num - 1];
        ReTextIt();
    }

    public void ReTextIt()
    {
        textObj.text = Num + "/" + Arts.Length;
    }

    public void SaveArt()
    {
        Sprite sp = rend.sprite;

        // Instantiate clones the texture, so the sprite's own texture asset is not changed by the
        // blend.
        Texture2D ts = AddLogoWatermark(Instantiate(sp.texture), MiniLogoTexture, 0, 0);

        byte[] bt = ts.EncodeToPNG();

        var myFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        myFolder = Path.Combine(myFolder, "My Games/DalvetraEntertainment/SavingClicklandia");
        if (!Directory.Exists(myFolder)) Directory.CreateDirectory(myFolder);

        // The file name depends only on Num, so saving the same art again replaces the earlier
        // file.
        string name = "Wallpaper CE " + Num + ".png";
        string fullpath = Path.Combine(myFolder, name);
        string path = fullpath.Replace(@"\", @"/");
        textObj2.text = Lang.T("File Saved to") + " " + path;
        if (File.Exists(fullpath)) { File.Delete(fullpath); }
        File.WriteAllBytes(fullpath, bt);
    }

}
