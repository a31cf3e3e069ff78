// Stand-in for TextMeshPro (part of the Unity engine stand-in): text components hold their text and colour.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class TextMeshPro : TMP_Text
	{
		public int sortingOrder;
	}
}
