/*
 * Holds a name and per-slot groups of prefab arrays, plus an UpdateAll flag, as inspector data
 * with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class CustLib
    {
    public GameObject[] obj;
    }
public class MyCust : MonoBehaviour
{
    public string Name;
    public CustLib[] slot;
    public bool UpdateAll;

}
