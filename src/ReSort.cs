/*
 * Sets the sortingOrder of every child SpriteRenderer from the object's world height, so that
 * lower objects draw in front. It recomputes only when the position or high changes, and it runs
 * in edit mode too. With reset set, it writes order 0 once and then switches itself off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReSort : MonoBehaviour
{
    public float high;
    [HideInInspector]
    public Vector3 oldPos;
    [HideInInspector]
    public float oldHigh;
    public Transform trans;
    [HideInInspector]
    public int order;
    private Component[] rends;
    public bool UPD;
    public bool OFF;

    public bool reset;

    void Awake()
        {
        UpdateRends();
        Updater();
        }
    void Start()
        {

        }

    // Update is called once per frame
    void Update()
        {
        if (OFF)
            {
            return;
            }
        if (UPD)
            {
            UPD = false;
            UpdateRends();
            }
        Updater();
        }

    void UpdateRends()
        {
        rends = GetComponentsInChildren<SpriteRenderer>();
        SetTrans();
        // Making oldHigh differ from high forces the next Updater call to reapply orders.
        oldHigh = high - 1f;

        }
    void SetTrans()
        {
        if (!trans)
            {
            trans = transform;
            }
        }
    void Updater()
        {
        if (oldPos != trans.position || oldHigh != high || reset)
            {
            if (!reset)
                {
                oldHigh = high;
                oldPos = trans.position;
                // Each 0.005 units of height is one order step: y = 2 gives 3000 - 400 = 2600, and
                // y = -1 gives 3200. high only triggers a recompute and is not part of the
                // formula.
                order = 3000 - Mathf.RoundToInt(oldPos.y * 200);
                }
            else
                {
                order = 0;
                }
            SpriteRenderer x;
            foreach (Component item in rends)
                {
                x = item as SpriteRenderer;
                if (x)
                    {
                    x.sortingOrder = order;
                    }
                else
                    {
                    // A destroyed renderer casts to null, so the list is rebuilt, and because
                    // oldHigh is changed again, orders are reapplied on the next call.
                    UpdateRends();
                    return;
                    }
                }
            if (reset)
                {
                OFF = true;
                }
            }
        }
    }
