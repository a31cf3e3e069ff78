/*
 * Pop-up message banner kept as a static singleton. Start takes the resting local position as the
 * shown position and moves the banner to a hidden position offset by initPos. Run sets the text,
 * with "/" as a line break, snaps the banner back to the hidden position and starts a 2.5 timer.
 * While the timer runs, Update eases the banner toward the shown position; once it runs out, the
 * banner eases back.
 */
using System;
using UnityEngine;
using TMPro;

public class Message : MonoBehaviour
{

    TMP_Text textMesh;
    float timer;
    public Vector3 initPos = new Vector3(0, 10, 0);
    string oldText = string.Empty;

    Transform trans;
    Vector3 movePos;
    public static Message it;
    public float speed = 0.25f;

    void Awake()
    {
        it = this;
        trans = transform;
        textMesh = transform.Find("Text").GetComponent<TMP_Text>();
    }

    void Start()
    {
        movePos = trans.localPosition;
        initPos = movePos + initPos;
        trans.localPosition = initPos;

    }

    public void Run(string text)
    {
        // The same text is ignored while its timer is still running, so a repeated call does not
        // restart the slide.
        if (timer > 0.001f && oldText == text) { return; }
        oldText = text;
        text = text.Replace("/", "\n");
        timer = 2.5f;

        textMesh.text = text;
        trans.localPosition = initPos;

    }

    void Update()
    {
        UpdateOffset();
    }

    void UpdateOffset()
    {
        // Each update covers speed * deltaB of the remaining distance: with the default speed of
        // 0.25 and deltaB of 1, that is a quarter of the gap each step.
        if (timer <= 0) trans.localPosition = Vector3.Lerp(trans.localPosition, initPos, speed * Game.deltaB);
        else
        {
            // With deltaB at 1, the 2.5 timer lasts 125 updates.
            timer -= Game.deltaB * 0.02f;
            trans.localPosition = Vector3.Lerp(trans.localPosition, movePos, speed * Game.deltaB);
        }
    }
}
