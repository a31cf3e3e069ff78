/*
 * Turns a sprite into a menu button that reacts to hover, clicks, hotkeys and drag-and-drop.
 * OnMouseOver refreshes a hover timer. While that timer runs, Update selects the button, grows it
 * and swaps its sprites; once it runs out, ResetSelect restores them. A click or a matching hotkey
 * calls Action. Action sends PressIt to this object, or, for buttons owned by a MenuList (MASTER)
 * or given an AlterContent, passes the press on to the content. Dragging uses the static DragIt.
 * On release, a raycast finds the target Button, and CheckDrag decides whether Move2Contents swaps
 * the two slots' content objects and writes their names back into the MenuList.
 */
using UnityEngine;
using TMPro;

public class Button : MonoBehaviour {

	/// <summary>
	/// Hover timer, reset to 4 on every frame the mouse is over the button and counted down by
	/// Game.deltaB in Update; the button counts as hovered while it is positive.
	/// </summary>
	float inTarget;
	public string UseAtHotKey;
	public bool DontScale;
	[HideInInspector] public Transform trans;
	[HideInInspector] public Vector3 StartScale;
	
	SpriteRenderer rend;
	[HideInInspector] public Sprite oldSprite;
	public Sprite OnChoosedSprite;

	Color oldColor;
	TextMeshPro textMesh;
	[HideInInspector] public TMP_Text Text;
	public Color ChooseColor = new Color(1,1,1,1);
	public Sprite OnPressSprite;
	public Color PressColor = new Color(1,1,1,1);

	public bool ACT_ON = true;

	public bool getInfo;
	public string Information;
	public bool getTips;
	public string MessageOptions;

	[Header("Generated Button")]
	public bool isDragable;
	/// <summary>
	/// Shared by all buttons, so only one drag can be in progress; DragGet refuses to start another
	/// while it is set.
	/// </summary>
	public static Button DragIt;
	public static Vector3 DragOffset;
	public bool forDiscard;
	/// <summary>
	/// Marks the button whose hover has begun, so SelectInit runs once when hover starts rather
	/// than every frame.
	/// </summary>
	public static Button LastSelected;
	public static GameObject LastButton;
	public bool DontUseContent;
	[HideInInspector] public GameObject MyContent;
	[HideInInspector] public Vector3 MyContentPosition;
	public int SlotNum;
	[HideInInspector] public MenuList MASTER;
	[HideInInspector] public float oldZ;
	[HideInInspector] public bool checkClose;
	public string PressMyContentMode;
	public GameObject AlterContent;

	public bool CloseMenuByPress;
	public bool CANT_PRESS;

	// Use this for initialization
	void Awake () {
		trans = transform;
		rend = GetComponent<SpriteRenderer>();
		// The original sprite and text colour are kept so ResetSelect can restore them after the
		// choose or press sprites.
		oldSprite = rend.sprite;

		Transform q = transform.Find("Text");
		if (q) {
			textMesh = q.GetComponent<TextMeshPro>();
			Text = q.GetComponent<TMP_Text>();
			oldColor = textMesh.color;
		}
		StartScale = trans.localScale;
	}

	// Use this for initialization
	void Start () {
		oldZ = trans.localPosition.z;
	}

	public void ContentOn (bool ok) {
		ButtonOn(ok);
		if (ok == true) {
			MyContent.transform.localPosition = MyContentPosition;
		} else {
			// Hidden content is pushed 100 units along z instead of being deactivated, and it
			// comes back at MyContentPosition.
			MyContent.transform.localPosition = MyContentPosition + new Vector3(0f, 0f, 100f);
		}
	}

	void OnMouseOver () {
		// On Android, hover only counts while a touch is held down.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetMouseButton(0) == false) {
				return;
			}
		}

		inTarget = 4f;
		DragGet();
	}

	void OnMouseUpAsButton () {
		if (ACT_ON == false) { return; }
		if (CANT_PRESS == true) { return; }

		LastButton = gameObject;
		Game.PlaySFX(Lib.SFX("Button"), 1f, 1, false);
		Action();
	}

	void DragGet () {
		if (ACT_ON == false) { return; }
		if (isDragable == false) { return; }
		if (DragIt) { return; }
		if (MyContent) {
			if (Input.GetMouseButtonDown(0)) {
				DragIt = this;
				// Holds the x/y gap between the button and the mouse, so the content does not jump
				// to the cursor. For example, a button at (2,1) and a mouse at (1.5,1.2) give
				// (0.5,-0.2). The z value is the content's z minus 0.5, and it becomes the
				// content's z while dragging.
				DragOffset = new Vector3(DragIt.transform.position.x-Game.MouseWorld.x, DragIt.transform.position.y-Game.MouseWorld.y, DragIt.MyContent.transform.position.z-0.5f);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (ACT_ON == false) { return; }

		if (inTarget > 0f) {
			inTarget -= Game.deltaB;
			if (LastSelected != this) { SelectInit(); }
			Selected();
			if (DontScale == false) {
				// Eases the scale toward 105% of StartScale; ResetSelect eases it back.
				transform.localScale = Vector3.Lerp(transform.localScale, StartScale*1.05f, Game.deltaB*2f);
			}

			// The choose sprite shows while hovering with no mouse button held, and the press
			// sprite replaces it while the button is held, unless CANT_PRESS is set.
			if (Input.GetMouseButton(0) == false) {
				if (OnChoosedSprite) {
					if (rend.sprite != OnChoosedSprite) {
						rend.sprite = OnChoosedSprite;
						if (textMesh) {
							textMesh.color = ChooseColor;
						}
					}
				}
			}
			if (CANT_PRESS == false) {
				if (Input.GetMouseButton(0) == true) {
					if (OnPressSprite) {
						if (rend.sprite != OnPressSprite) {
							rend.sprite = OnPressSprite;
							if (textMesh) {
								textMesh.color = PressColor;
							}
						}
					}
				}
			}
		} else {
			ResetSelect();
		}

		// Each hotkey only fires when UseAtHotKey names it. The first match runs Action and
		// returns, which skips drag handling for that frame.
		if (Game.isEmpty(UseAtHotKey) == false) {
			if (Key.GetKeyDown("escape") && UseAtHotKey == "escape") {
				Action();
				return;
			}
			if (Key.GetKeyDown("return") && UseAtHotKey == "return") {
				Action();
				return;
			}

			if (Key.GetKeyDown(Key.KEYACT) && UseAtHotKey == "Action") {
				Action();
				return;
			}
			if (Key.GetKeyDown(Key.KEYSTRIKE) && UseAtHotKey == "Strike") {
				Action();
				return;
			}
			if (Key.GetKeyDown(Key.KEYJUMP) && UseAtHotKey == "Jump") {
				Action();
				return;
			}
			if (Key.GetKeyDown(Key.KEYMAP) && UseAtHotKey == "Map") {
				Action();
				return;
			}
			if (Key.GetKeyDown(Key.KEYSKILL) && UseAtHotKey == "Skill") {
				Action();
				return;
			}
		}

		if (DragIt) {
			if (DragIt == this) {
				if (Input.GetMouseButton(0)) {
					if (MyContent) {
						// While the mouse is held, the content follows the cursor plus DragOffset.
						MyContent.transform.position = new Vector3(Game.MouseWorld.x, Game.MouseWorld.y, 0f)+DragOffset;
					}
				} else {
					bool IsDone = false;
					Vector2 rayPos = new Vector3(Game.MouseWorld.x, Game.MouseWorld.y, 0f);
					// On release, looks for a collider under the mouse position to find the Button
					// the content was dropped on.
					RaycastHit2D hit = Physics2D.Raycast(rayPos, new Vector3(0f, 0f, 1), 100f);
					if (hit.collider != null) {
						Button Btn = hit.collider.GetComponent<Button>();
						if (Btn) {
							if (Btn.forDiscard == true) {
								IsDone = CheckDiscard();
								LastSelected = null;
							} else {
								if (Btn.isDragable == true) {
									IsDone = CheckDrag(Btn);
								}
								LastSelected = null;
							}
						}
					}
					
					// If no target took the drop, the content snaps back to its stored slot
					// position.
					if (IsDone == false) {
						if (MyContent) {
							MyContent.transform.localPosition = MyContentPosition;
						}
					}
					// The drag ends here whatever the result, so another button can start one.
					DragIt = null;
				}
			}
		}
	}

	void Action () {
		if (ACT_ON == false) { return; }
		// checkClose is set before the press is passed on and checked afterwards, so the menu only
		// closes if it is still true once the handlers have run.
		if (CloseMenuByPress == true) { checkClose = true; }
		
		if (Game.isEmpty(MessageOptions) == false) {
			if (MASTER) {
				print("MessageOptions: "+MessageOptions);
				MASTER.SendMessage(MessageOptions, null, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (MyContent) {
			MyContent.transform.localPosition = MyContentPosition;
		}
		// Buttons owned by a MenuList or given an AlterContent go through GeneratedPressIt; plain
		// buttons receive PressIt on their own GameObject.
		if (MASTER || AlterContent) {
			GeneratedPressIt();
		} else {
			SendMessage("PressIt", null, SendMessageOptions.DontRequireReceiver);
		}

		if (CloseMenuByPress == true) {
			if (checkClose == true) {
				Game.it.CloseMenu(1);
			}
		}
	}

	public void ButtonOn (bool on) {
		// Turning the collider off also stops mouse events, and turning the button off clears any
		// selection state right away.
		GetComponent<Collider2D>().enabled = on;
		ACT_ON = on;
		if (on == false) {
			ResetSelect();
		}
	}

	public void ActON (bool _on) {
		ACT_ON = _on;
	}

	/// <summary>
	/// With _isNew, the prefab is cloned, keeps its name and is scaled by MASTER.SCALE (0.8 gives
	/// 80%); otherwise the given object is reused. It is then parented at local z -0.1, and that
	/// position is remembered for snapping back. The content's own Collider2D is destroyed so
	/// raycasts and mouse events reach the button instead.
	/// </summary>
	public void ContentToButton (GameObject go, bool _isNew=false) {
		if (_isNew == true) {
			MyContent = Instantiate(go);
			MyContent.name = go.name;
			if (MASTER.SCALE != 1f) {
				MyContent.transform.localScale*=MASTER.SCALE;
			}
		} else {
			MyContent = go;
		}

		if (MyContent) {
			MyContent.transform.parent = transform;
			MyContent.transform.localPosition = new Vector3(0, 0, -0.1f);
			MyContentPosition = MyContent.transform.localPosition;

			Collider2D q = MyContent.GetComponent<Collider2D>();
			if (q) { Destroy(q); }
		}
	}

	/// <summary>
	/// Swaps the content objects of two slots and resets both scales. It writes each slot's content
	/// name, or an empty string, into its MASTER.MenuNames[SlotNum], then sends SetArray to each
	/// MASTER.Target once, skipping the second when both slots share a MASTER.
	/// </summary>
	public void Move2Contents (Button btn) {
		if (btn == this) { return; }
		trans.localScale = StartScale;
		btn.trans.localScale = btn.StartScale;

		GameObject go = MyContent;
		ContentToButton(btn.MyContent);
		btn.ContentToButton(go);

		if (MyContent) {
			MASTER.MenuNames[SlotNum] = MyContent.name;
		} else {
			MASTER.MenuNames[SlotNum] = string.Empty;
		}
		if (btn.MyContent) {
			btn.MASTER.MenuNames[btn.SlotNum] = btn.MyContent.name;
		} else {
			btn.MASTER.MenuNames[btn.SlotNum] = string.Empty;
		}
		MASTER.Target.SendMessage("SetArray", this, SendMessageOptions.DontRequireReceiver);

		if (btn.MASTER != MASTER) {
			btn.MASTER.Target.SendMessage("SetArray", btn, SendMessageOptions.DontRequireReceiver);
		}
	}

	void SelectInit () {
		LastSelected = this;
		if (getInfo == true) {
			if (MyContent) {
				MyContent.SendMessage("GetInfo", string.Empty, SendMessageOptions.DontRequireReceiver);
			} else {
				// With no content, the button's own Information text becomes the shared Info
				// string that ResetSelect clears later.
				Game.S["Info"] = Information;
			}
		}
	}

	void Selected () {
		if (getTips == true) {
			if (MyContent) {
				MyContent.SendMessage("GetTips", this, SendMessageOptions.DontRequireReceiver);
			} else if (AlterContent) {
				AlterContent.SendMessage("GetTips", this, SendMessageOptions.DontRequireReceiver);
			} else {
				Tips.it.Show(Information, 0.1f);
			}
		}
	}

	void GeneratedPressIt () {
		if (AlterContent) {
			// AlterContent takes priority. It receives PressMyContentMode as the message name,
			// even when that name is empty.
			AlterContent.SendMessage(PressMyContentMode, this, SendMessageOptions.DontRequireReceiver);
		} else {
			if (DontUseContent == false) {
				if (MyContent) {
					// An empty or null PressMyContentMode falls back to the UseMyContent message.
					if (PressMyContentMode == string.Empty || PressMyContentMode == null) {
						MyContent.SendMessage("UseMyContent", this, SendMessageOptions.DontRequireReceiver);
					} else {
						MyContent.SendMessage(PressMyContentMode, this, SendMessageOptions.DontRequireReceiver);
					}
				}
			} else {
				Match3.QUESTNAME = MASTER.QuestName;

				// The level number is only copied when LevelNum has an entry for this slot;
				// otherwise QUESTNUM keeps its previous value.
				if (MASTER.LevelNum.Length > SlotNum) {
					Match3.QUESTNUM = MASTER.LevelNum[SlotNum];
				}

				SendMessage("PressIt", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	bool CheckDiscard () {
		if (MyContent) {
			MenuList.DiscardButton = this;
			// Stores this button for the discard prompt and returns false, so the content snaps
			// back to its slot while the prompt is open.
			Game.it.OpenMenu("TalkMenu", "Discard?", "Yes/No", true);
		}

		return false;
	}

	public void RemoveMyContent () {
		if (MyContent) {
			MASTER.MenuNames[SlotNum] = string.Empty;
			// Clears this slot's name and notifies the target before the content object is
			// destroyed.
			MASTER.Target.SendMessage("SetArray", this, SendMessageOptions.DontRequireReceiver);

			Destroy(MyContent);
			MyContent = null;
		}
	}

	bool CheckDrag (Button btn) {
		// There are three cases. If the drop target's list is "custom", the content goes to the
		// equip button whose name contains "(Group)". If this list is "custom", contents are
		// swapped with a target of the same group, or moved to an empty slot of an "items" list,
		// or moved straight into an empty target. Any other drop swaps directly. The result is
		// true only when a move happened.
		if (btn.MASTER.Mode == "custom") {
			if (MyContent) {
				ClothControl CC = MyContent.GetComponent<ClothControl>();
				if (CC) {
					Button B = btn.MASTER.FindEquipButton("("+CC.Group+")");
					if (B) {
						if (B != this) {
							B.Move2Contents(this);
							return true;
						}
					}
				}
			}
		} else if (MASTER.Mode == "custom") {
			if (btn.MyContent) {
				ClothControl CC1 = MyContent.GetComponent<ClothControl>();
				ClothControl CC2 = null;
				if (btn.MyContent) {
					CC2 = btn.MyContent.GetComponent<ClothControl>();
				}
				if (CC1 && CC2) {
					if (CC1.Group == CC2.Group) {
						btn.Move2Contents(this);
						return true;
					}
				}

				if (btn.MASTER.Mode == "items") {
					Button B = btn.MASTER.FindEmptyButton();
					if (B) {
						B.Move2Contents(this);
						return true;
					}
				}
			} else {
				btn.Move2Contents(this);
				return true;
			}
		} else {
			btn.Move2Contents(this);
			return true;
		}
		return false;
	}

	public void RenameText (string txt) {
		Transform q = transform.Find("Text");
		if (q) {
			TMP_Text Tx = q.GetComponent<TMP_Text>();
			if (Tx) {
				// Sets the child text as given, with no translation or '/' handling.
				Tx.text = txt;
			}
		}
	}

	/// <summary>
	/// Runs every frame while the button is not hovered. It clears the shared selection and Info
	/// only if this button held them, and eases the scale back toward StartScale.
	/// </summary>
	void ResetSelect () {
		if (LastSelected == this) {
			LastSelected = null;
			Game.S["Info"] = string.Empty;
		}
		if (DontScale == false) {
			transform.localScale = Vector3.Lerp(transform.localScale, StartScale, Game.deltaB*2f);
		}
		if (rend.sprite != oldSprite) {
			rend.sprite = oldSprite;
			if (textMesh) {
				textMesh.color = oldColor;
			}
		}
	}
}
