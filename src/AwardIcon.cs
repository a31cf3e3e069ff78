/*
 * Dims the icon to a faint black silhouette unless Game.Award reports a positive value for the
 * object's name, and shows that award's text as a tip on request.
 */
using UnityEngine;

public class AwardIcon : MonoBehaviour
    {
    public int ID;
    private bool HAVE;

    void Start()
        {
        // The GameObject's name serves as the award key, so renaming the object changes which
        // award it reflects.
        if (Game.Award.GetAward(gameObject.name) > 0)
            {
            HAVE = true;
            }
        if (!HAVE)
            {
            SpriteRenderer rend = this.GetComponent<SpriteRenderer>();
            if (rend)
                {
                rend.color = new Color(0f, 0f, 0f, 0.25f);
                }
            }
        }
    public void GetTips(Button _btn = null)
        {
        Tips.it.Show(Game.Award.GetText(gameObject.name), 0.1f);
        }
    }
