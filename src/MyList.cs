/*
 * A serializable id paired with an array of game objects.
 */
using UnityEngine;

[System.Serializable]
public class MyList
{
    public string ID;
    public GameObject[] list;
}
