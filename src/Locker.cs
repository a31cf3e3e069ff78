/*
 * Drives one lock placed over a match-3 board cell. Init parents it to the board and positions it
 * from Place, and FixedUpdate eases it into place and applies queued damage. Once HP reaches zero
 * it clears its LockMap entry, reports to TaskMinus, then spins and shrinks for three seconds
 * before destroying itself. Damage arrives through CrushHP, which queues one point only when the
 * given mode matches Mode.
 */
using UnityEngine;
using TMPro;

public class Locker : MonoBehaviour
{
    public Vector2Int Place;
    Transform trans;
    Vector3 startScale;
    Vector2 offset;
    public int HP;
    public int MinusHP;
    public string Mode = "near";
    [TextArea(5, 20)] public string TipsText;

    public void Init()
    {
        Inited = true;
        trans = transform;
        // Centers the grid: with Size.x 8 and Offset.x 0, offset.x is 3.5, so Place.x 0 lands at
        // -3.5 and Place.x 7 at 3.5.
        offset = new Vector2(Match3.it.Size.x * 0.5f - 0.5f + Match3.it.Offset.x, Match3.it.Size.y * 0.5f - 0.5f + Match3.it.Offset.y);

        trans.transform.parent = Match3.it.transform;
        trans.localPosition = new Vector2(Place.x - offset.x, Place.y - offset.y);

        startScale = trans.localScale;
        trans.position += new Vector3(0, 0, -1);
        fallMode = string.Empty;

        if (Game.I["Help"] > 0 && Game.I["HelpLocker"] <= 0)
        {
            Game.I["HelpLocker"] = 1;
            Game.it.OpenMenu("HowToPlayMenu16", "DeleteObjs");
        }
        if (transform.Find("Table"))
            textMesh = transform.Find("Table/Text").GetComponent<TMP_Text>();

    }
    void FixedUpdate()
    {
        if (!Match3.it)
        {
            Destroy(gameObject);
            return;
        }
        // Checked before Inited, so the death animation keeps running every step until deadTimer
        // passes.
        if (onceDead)
        {
            DeadWork();
            return;
        }
        if (!Inited) return;
        if (fallMode == string.Empty)
        {
            Vector3 punit = new Vector3(Place.x - offset.x, Place.y - offset.y, (Place.x - Place.y) * -0.1f - 1);
            trans.localPosition = Vector3.Lerp(trans.localPosition,
            punit, Game.delta * 0.15f);
            // Damage is queued in MinusHP and applied here once per physics step, so several
            // CrushHP calls within one step cost only one HP.
            if (MinusHP > 0)
            {
                HP -= MinusHP;
                MinusHP = 0;
                if (HP > 0)
                {
                    if (textMesh)
                        textMesh.text = string.Empty + HP;
                }
                else
                {
                    onceDead = true;
                    deadTimer = Time.time + 3;
                    if (Match3.it)
                    {
                        Match3.it.TaskMinus(gameObject.name, 1);
                        if (Match3.LockMap[Place.x, Place.y])
                            Match3.LockMap[Place.x, Place.y] = null;
                    }
                    // Disabling the collider stops OnMouseOver and further hits on the dying lock.
                    Collider2D box = GetComponent<Collider2D>();
                    if (box) box.enabled = false;
                }
            }

        }

    }
    float deadTimer;

    void DeadWork()
    {
        Vector3 ls = transform.localEulerAngles;
        ls.z -= 350 * Time.fixedDeltaTime;
        transform.localEulerAngles = ls;
        transform.localScale = Vector3.Lerp(transform.localScale,
        Vector3.zero, 3 * Time.fixedDeltaTime);
        if (deadTimer < Time.time)
        {
            Destroy(gameObject);
        }
    }
    bool Inited;
    string fallMode = string.Empty;

    /// <summary>
    /// Place must be set before Init, which positions the lock from it.
    /// </summary>
    public void SetPlace(Vector2Int place)
    {
        Place = place;
    }
    TMP_Text textMesh;
    bool onceDead;
    public void CrushHP(string _mode)
    {
        if (_mode == Mode)
            MinusHP = 1;

    }
    public void ReHP(int n)
    {
        HP = n;
        if (textMesh)
            textMesh.text = string.Empty + HP;
    }


    void OnMouseOver()
    {
        if (!Inited) return;
        Tips.it.Show(TipsText, 0.1f);
    }
}
