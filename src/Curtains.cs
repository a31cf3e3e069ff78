/*
 * Tints both curtain materials with one colour and shows a banner sprite chosen by outcome: "win",
 * "lose" and "tired" select sprites 0, 1 and 2.
 */
using UnityEngine;

public class Curtains : MonoBehaviour
{
    public Renderer CurtA;
    public Renderer CurtB;
    public SpriteRenderer rend;
    public Sprite[] sprites;

    public void ReColor( string _txt, Color _clr)
        {
        CurtA.material.color = _clr;
        CurtB.material.color = _clr;
        rend.enabled = true;
        // Any other text still enables the banner but leaves whatever sprite it last had.
        switch (_txt)
            {
            case "win":
                rend.sprite = sprites[0];
                break;
            case "lose":
                rend.sprite = sprites[1];
                break;
            case "tired":
                rend.sprite = sprites[2];
                break;
            }
        }
}
