/*
 * On click, stores this object's name under "Loc" and shows a message from it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MapSlot : MonoBehaviour
{
    void Awake()
    {
        
    }
    /// <summary>
    /// Unity fires this only when press and release both land on this object's collider.
    /// </summary>
    void OnMouseUpAsButton()
    {
        Game.S["Loc"] = gameObject.name;
		string s = gameObject.name;
		s = Lang.T(s);
		Message.it.Run(s);
    }
}
