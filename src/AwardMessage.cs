/*
 * Builds the new-award popup. Awake clones the current award icon under this object at full colour
 * and fills the text with the award's description. A click, Escape, Return, strike, jump or act
 * key then closes the menu.
 */
using UnityEngine;
using TMPro;

public class AwardMessage : MonoBehaviour
    {
    public TMP_Text text;

    void Awake()
        {
        Game.Last = Instantiate(AwardWork.CurrentAward);
        // Restoring the source name drops the "(Clone)" suffix that Instantiate adds, so
        // name-based award lookups on the clone still match.
        Game.Last.name = AwardWork.CurrentAward.name;
        Game.Last.transform.parent = this.transform;
        Game.Last.transform.localPosition = new Vector3(0f, -0.2f, -1f);
        Game.Last.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        // Layer 5 is Unity's built-in UI layer.
        Game.Last.layer = 5;
        SpriteRenderer rend = Game.Last.GetComponent<SpriteRenderer>();
        if (rend)
            {
            rend.color = new Color(1f, 1f, 1f, 1f);
            }
    
        // text

        text.text = Lang.T("New Award!") + "\n" + Game.Award.GetText(AwardWork.CurrentAward.name);
        }


    void Update()
        {
        if (Input.GetKeyDown("escape") || Input.GetMouseButtonDown(0)
         || Key.GetKeyDown("return") || Key.GetKeyDown(Key.KEYSTRIKE) || Key.GetKeyDown(Key.KEYJUMP) || Key.GetKeyDown(Key.KEYACT))
            {
            Game.it.CloseMenu(1);
            }
        }
    }
