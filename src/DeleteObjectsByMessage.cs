/*
 * Deactivates and then destroys every non-null object in Objs when DeleteObjs is called.
 */
using UnityEngine;

public class DeleteObjectsByMessage : MonoBehaviour {

	public GameObject[] Objs;

	void DeleteObjs () {
		for (int q=0; q<Objs.Length; q++) {
			if (Objs[q]) {
				Objs[q].SetActive(false);
				Destroy(Objs[q]);
			}
		}
	}
}
