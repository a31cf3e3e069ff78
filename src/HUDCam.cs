/*
 * Persistent HUD camera that fades two overlay sprites through one shared static colour. Each Fade
 * or Unfade call moves the alpha by speed, and it switches Game.state to "load" at full cover or
 * to "game" at full clear. Awake starts fully opaque in the "unfade" state.
 */
using UnityEngine;

public class HUDCam : MonoBehaviour
{
    private SpriteRenderer Fader;
    private SpriteRenderer Fader2;
    public static Color RGBA;
    public static float speed;
    public static HUDCam it;
    public static Camera cam;

    void Awake()
    {
        it = this;
        gameObject.name = "HUDCamera";
        cam = GetComponent<Camera>();
        
        DontDestroyOnLoad(gameObject);
        Game.state = "unfade";
        RGBA = new Color(1f, 1f, 1f, 1f);
        speed = 0.1f;
        Fader = transform.Find("Fader").GetComponent<SpriteRenderer>();
        Fader2 = transform.Find("Fader2").GetComponent<SpriteRenderer>();

    }

    public void Fade()
    {

        // At the default speed of 0.1, the alpha goes from clear to covered in about ten calls.
        RGBA.a += speed;

        if (RGBA.a > 1f)
        {
            RGBA.a = 1f;
            Game.state = "load";
        }

        Fader.color = RGBA;
        Fader2.color = RGBA;

    }

    public void Unfade()
    {

        RGBA.a -= speed;

        if (RGBA.a < 0f)
        {
            RGBA.a = 0f;
            Game.state = "game";
        }

        Fader.color = RGBA;
        Fader2.color = RGBA;

    }
}
