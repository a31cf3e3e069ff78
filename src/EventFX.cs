/*
 * Holds an event's needed item, count and power, and reacts to calls from other code: completion
 * plays a win sound, floats yellow text and cross-fades to DoneAnim, while MakeStep counts the
 * escape timer down. Awake caches the Animator, which the animation calls use.
 */
using UnityEngine;

public class EventFX : MonoBehaviour
{
    public int NeedCount = 10;
    public int Power = 1;
    public GameObject NeedItem;

    int RemoveTimer = 0;
    int AppearTimer = 0;
    int TimeToRemove = 0;
    public int EscapeTimer = 0;
    public int AttackTimer = 0;

    public string DoneAnim = "done";
    public Vector3 PosCorrect = Vector3.zero;

    Vector3 Direction;
    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Remover()
    {
        RemoveTimer = 30;
        Direction = new Vector3(0.75f, 0, 0);
    }
    public void InitToRemove()
    {
        TimeToRemove = 50;

        // Offsets the text up and back from the object.
        Vector3 pos = transform.position + new Vector3(-1, 2, -1);
        Game.PlaySFX(Lib.SFX("Win"));
        Game.it.CreateText("DONE!", pos, Color.yellow, Random.Range(-10, 10), 1);

        // Objects without an Animator skip the animation but still get sound and text.
        if (anim)
        {
            anim.CrossFade(DoneAnim, 0.02f);
        }
    }

    public void Appear()
    {
        AppearTimer = 50;
    }

    public void MakeStep()
    {
        // Only a positive timer counts down, so zero means no escape. From 2, the second call
        // reaches zero and turns Direction downward.
        if (EscapeTimer > 0)
        {
            EscapeTimer--;
            if (EscapeTimer <= 0)
            {
                Direction = new Vector3(0, -0.75f, 0);
            }
        }
    }

    public void PlayAnim(string name)
    {
        if (anim)
        {
            anim.CrossFade(name, 0.02f);
        }
    }
}
