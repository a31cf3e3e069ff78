/*
 * Two named strings on an object, with no behaviour.
 */
using UnityEngine;

public class CustomTag : MonoBehaviour
{
    public string Name;
    public string Skin;
}
