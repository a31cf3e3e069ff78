/*
 * Resets HeroFX.LastSubLevelTest to 0 when this object wakes; LastOptions sets it to 1.
 */
using UnityEngine;

public class LastSubLevelOptions : MonoBehaviour
{
    void Awake()
    {
        HeroFX.LastSubLevelTest = 0;
    }
    public void LastOptions()
    {
        HeroFX.LastSubLevelTest = 1;
    }
}
