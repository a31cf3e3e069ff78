/*
 * Edits the character's name in a text field with a movable caret. Awake loads the buffer from
 * Game.CharName, or from a default built from the save slot when that is empty. Each frame, Update
 * first handles left and right caret moves with key repeat, then InputIt applies delete, home, end
 * and typed characters and redraws the text with a blinking bar at the caret. Each processed typed
 * character re-checks whether the OK button is shown. Enter_Name writes the buffer back to
 * Game.CharName, using the default name if the buffer is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;

public class EnterName : MonoBehaviour
{
    private TMP_Text textMesh;
    private string Word;
    /// <summary>
    /// Blink phase for the caret bar; it runs from 0 up to 100 and then wraps.
    /// </summary>
    private float tilda_Timer;
    /// <summary>
    /// Caret index into Word, from 0 (before the first character) to Word.Length (after the last).
    /// </summary>
    private int Position;
    /// <summary>
    /// Key-repeat cooldown shared by the arrow keys and the delete key; an action runs only when it
    /// has reached zero.
    /// </summary>
    private float delay = 0f;
    /// <summary>
    /// Set after the first step of a held key, so later repeats wait the short delay instead of the
    /// long one.
    /// </summary>
    private bool firstTime = false;

    public GameObject ButtonOk;
    public int MaxSymbols = 18;

    void Awake()
    {
        if (Game.isEmpty(Game.CharName)) Game.CharName = DefaultName();
        Word = Game.CharName;
        Position = Word.Length;
        textMesh = transform.Find("Text").GetComponent<TMP_Text>();
    }

    void Start()
    {

    }

    void Update()
    {
        // The cooldown drops by Game.deltaB * 0.02 each frame and is clamped so it never goes
        // below zero.
        if (delay > 0) { delay -= Game.deltaB * 0.02f; if (delay <= 0) delay = 0; }
        // Releasing delete, left or right clears the repeat state, so the next press waits the
        // long first delay again.
        if (Key.GetKeyUp("delete") || Key.GetKeyUp("right") || Key.GetKeyUp("left")) firstTime = false;
        
        if (delay <= 0)
        {
            if (Key.GetKey("left") || Key.GetKey("right"))
            {
                // A held arrow moves once, waits 0.2, then repeats every 0.03 for as long as it is
                // held.
                if (firstTime) delay = 0.03f; else { delay = 0.2f; firstTime = true; }
                if (Key.GetKey("left")) { Position--; }
                if (Key.GetKey("right")) { Position++; }
                // The clamp keeps Position a valid split point for the Substring calls in InputIt.
                Position = Mathf.Clamp(Position, 0, Word.Length);
            }
        }

        InputIt();
    }

    public void Enter_Name()
    {
        print("ENTER NAME!");
        if (Game.isEmpty(Word)) Word = DefaultName();
        Game.CharName = Word;
    }

    string DefaultName()
    {
        return Lang.T("Hero") + " " + (Game.SaveSlot + 1);
    }

    void InputIt()
    {
        if (Key.GetKey("delete"))
        {
            if (Position < Word.Length)
            {
                if (delay <= 0)
                {
                    if (firstTime) delay = 0.03f; else { delay = 0.3f; firstTime = true; }
                    // Removes the character right of the caret and leaves the caret in place:
                    // "Hero" with Position 1 becomes "H" + "ro" = "Hro".
                    Word = Word.Substring(0, Position) + Word.Substring(Position + 1, Word.Length - Position - 1);
                }
            }
        }
        if (Key.GetKeyDown("home")) { Position = 0; }
        if (Key.GetKeyDown("end")) { Position = Word.Length; }

        char key;
        // Holds the characters typed since the last frame; a single frame can hold several.
        string inputText = Input.inputString;
        for (int i = 0; i < inputText.Length; i++)
        {
            key = inputText[i];
            switch (key)
            {
                // Each listed symbol returns from the method at once, so any later characters this
                // frame and the caret redraw below are not processed.
                case '\\': return;
                case '!': return;
                case '"': return;
                case '#': return;
                case '$': return;
                case '%': return;
                case '&': return;
                case '\'': return;
                case '(': return;
                case ')': return;
                case '*': return;
                case '+': return;
                case ',': return;
                case '-': return;
                case '.': return;
                case '/': return;
                case ':': return;
                case ';': return;
                case '<': return;
                case '=': return;
                case '>': return;
                case '?': return;
                case '@': return;
                case '[': return;
                case ']': return;
                case '^': return;
                case '_': return;
                case '`': return;
                case '{': return;
                case '|': return;
                case '}': return;
                case '~': return;
                case '№': return;
                // Removes the character left of the caret: "Hero" with Position 2 becomes "H" +
                // "ro" = "Hro", and the caret moves to 1.
                case '\b': // has backspace been pressed?
                    if (Position > 0)
                    {
                        Word = Word.Substring(0, Position - 1) + Word.Substring(Position, Word.Length - Position);
                        Position--;
                    }
                    break;
                // Enter and return characters are ignored and do not go into the name.
                case '\n':
                case '\r':
                    break;
                default:
                    // Inserts at the caret while the name is shorter than MaxSymbols; once it is
                    // full, the caret jumps to MaxSymbols instead.
                    if (Word.Length < MaxSymbols)
                    {
                        Word = Word.Substring(0, Position) + key + Word.Substring(Position, Word.Length - Position);
                        Position++;
                    }
                    else Position = MaxSymbols;
                    break;
            }

            // Runs only for characters this loop handles, so the delete key and the arrow keys do
            // not change the OK button's state.
            CheckButtonOk();
        }
        
        // Advances 100 units per real second, ignoring the time scale, so one blink cycle lasts
        // one second; the bar shows for the first 0.7 s.
        tilda_Timer += Time.unscaledDeltaTime * 100;
        if (tilda_Timer >= 100) tilda_Timer = 0;
        string tilda = "|";
        if (tilda_Timer > 70f) tilda = "";


        if (Word.Length != 0)
        {
            if (Position < Word.Length)
            {
                // The bar is spliced in at the caret: "Hero" with Position 2 draws "He|ro".
                textMesh.text = Word.Substring(0, Position) + tilda + Word.Substring(Position, Word.Length - Position);
            }
            else
            {
                textMesh.text = Word + tilda;
            }
        }
        else
        {
            textMesh.text = tilda;
        }

    }

    /// <summary>
    /// The OK button is enabled only when the name has at least one character that is not a space.
    /// An empty name also fails the space count, since 0 equals its length. On enabling,
    /// ActON(true) is sent after the object is activated; on disabling, ActON(false) is sent before
    /// it is deactivated, so the receiver is active in both cases.
    /// </summary>
    void CheckButtonOk()
    {
        bool BT_ON = true;

        if (Game.isEmpty(Word)) { BT_ON = false; }
        int numSpace = 0;
        for (int i = 0; i < Word.Length; i++) { if (Word[i] == ' ') numSpace++; }
        if (numSpace == Word.Length) { BT_ON = false; }

        if (BT_ON)
        {
            if (!ButtonOk.activeSelf)
            {
                ButtonOk.SetActive(true);
                ButtonOk.SendMessage("ActON", true, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            if (ButtonOk.activeSelf)
            {
                ButtonOk.SendMessage("ActON", false, SendMessageOptions.DontRequireReceiver);
                ButtonOk.SetActive(false);
            }
        }
    }

}
