/*
 * Opens the menu named "Menu" plus this object's name.
 */
using UnityEngine;
using TMPro;

public class WearMenuOpen : MonoBehaviour
{
	private void PressIt()
	{
		Game.it.OpenMenu("Menu" + gameObject.name, null, string.Empty, true, null);
	}
}
