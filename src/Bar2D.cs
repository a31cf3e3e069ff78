/*
 * Scales a Transform along X or Y so its length shows Variable as a fraction of MaxVariable, and
 * can print the value into a Text2D. Each frame it reads both values from VarsScript.I or from
 * Game.I by name, unless SetNumbers has switched it to manual values. The bar is only rescaled
 * when the value changes, and an attached Scroll2D is repositioned after each rescale.
 */
using UnityEngine;

public class Bar2D : MonoBehaviour {

	public Vars VarsScript;
	int Variable;
	public int MaxVariable;
	int old;
	Vector3 initScale;
	public Transform trans;

	public bool isGameVariables = true;
	public string GameVariable = string.Empty;
	public string GameMaxVariable = string.Empty;

	public bool Manually;

	public Text2D text2D;
	public bool BarXMode = true;
	public Scroll2D Scroll;

	// Use this for initialization
	void Awake () {
		// Sentinel start value, so the first UpdateBar sees a change and draws the bar even when
		// Variable is 0.
		old = -4221;

		if (!trans) { trans = transform; }
	}

	void Start () {
		initScale = trans.localScale;

		if (Scroll != null) {
			Scroll.Init(this);
		}

		UpdateBar();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateBar();
	}

	void UpdateBar () {
		if (Manually == false) {
			if (VarsScript == null) {
				if (isGameVariables == true) {
					if (GameVariable != string.Empty) {
						// The Game.I lookup is only used when no VarsScript is assigned and
						// isGameVariables is true.
						Variable = Game.I[GameVariable];
					}
					if (GameMaxVariable != string.Empty) {
						MaxVariable = Game.I[GameMaxVariable];
					}
					if (text2D) {
						text2D.SetNumbers(string.Empty, Variable);
					}
				}
			} else {
				if (GameVariable != string.Empty) {
					Variable = VarsScript.I[GameVariable];
				}
				if (GameMaxVariable != string.Empty) {
					MaxVariable = VarsScript.I[GameMaxVariable];
				}
				if (text2D) {
					text2D.SetNumbers(string.Empty, Variable);
				}
			}
		}
		if (old != Variable) {
			// With MaxVariable at 0 the bar is left alone and old stays unchanged, so the draw is
			// retried every frame until a maximum arrives.
			if (MaxVariable != 0) {
				old = Variable;
				// The fraction is clamped to 0..1. For example, 30 of 120 gives 0.25 of the
				// starting width, and 150 of 120 gives the full width.
				float n = Mathf.Clamp(1f*Variable/MaxVariable, 0f, 1f);
				if (BarXMode == true) {
					trans.localScale = new Vector3(initScale.x*n, initScale.y, initScale.z);
				} else {
					trans.localScale = new Vector3(initScale.x, initScale.y*n, initScale.z);
				}

				if (Scroll != null) {
					Scroll.AwakePosition();
				}
			}
		}
	}

	public void SetNumbers (string txt, int n1, int n2) {
		Variable = n1;
		MaxVariable = n2;
		// Setting old to a different value forces a redraw on the next update, and Manually stops
		// the name lookups from overwriting these numbers.
		old = Variable + 1;
		Manually = true;
		if (text2D) {
			text2D.SetNumbers(txt, n1);
		}
	}
}
