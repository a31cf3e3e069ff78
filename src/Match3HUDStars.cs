/*
 * Makes three HUD star sprites opaque white once the matching star goals of the current Match3
 * report isComplete == 1. The bool flags make each star change only once.
 */
using UnityEngine;

public class Match3HUDStars : MonoBehaviour
{
    public SpriteRenderer Star1;
    public SpriteRenderer Star2;
    public SpriteRenderer Star3;
    bool _star1;
    bool _star2;
    bool _star3;
    // Update is called once per frame
    void Update()
    {
        if (Match3.it)
        {
            if (Match3.it.Star1 && Match3.it.Star1.isComplete == 1 && !_star1)
            {
                Star1.color = new Color(1f, 1f, 1f, 1f);
                _star1 = true;
            }
            if (Match3.it.Star2 && Match3.it.Star2.isComplete == 1 && !_star2)
            {
                Star2.color = new Color(1f, 1f, 1f, 1f);
                _star2 = true;
            }
            // The third HUD star follows Match3's Star4 field.
            if (Match3.it.Star4 && Match3.it.Star4.isComplete == 1 && !_star3)
            {
                Star3.color = new Color(1f, 1f, 1f, 1f);
                _star3 = true;
            }
        }
    }
}
