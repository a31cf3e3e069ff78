/*
 * Drives one particle sprite. Awake picks a random velocity, spin, start angle, fade rate, shrink
 * rate, sprite and gravity from the inspector ranges, and FixedUpdate applies them each step
 * scaled by Game.delta. The particle destroys itself when it fades out, shrinks to near zero, or
 * its timer runs out. GetCount lets a spawner decide how many to create.
 */
using UnityEngine;

public class Part : MonoBehaviour
{
    /// <summary>
    /// Counts is a min–max range used by GetCount, and timer is counted down in Game.delta units.
    /// </summary>
    public Vector2 Counts = new Vector2(8f, 12f);
    public float timer = 70f;

    public Vector2 Speed = new Vector2(1f, 1f);
    private Vector2 speed;
    public Vector2 TurnSpeed = new Vector2(-10f, 10f);
    private float turnSpeed;
    public Vector2 TurnInit;
    public Vector2 AlphaSpeed;
    private float alphaSpeed;
    public Vector2 ScaleSpeed = new Vector2(0.1f, 0.2f);
    private float scaleSpeed;
    public Vector2 GravityX;
    private float gravityX;
    public Vector2 GravityY;
    private float gravityY;

    private SpriteRenderer rend;
    private Transform trans;
    public Sprite[] Sprites;

    void Awake()
        {
        trans = transform;
        // Each range is sampled only when it is nonzero, so a zero range leaves that effect off.
        // Speed is symmetric: (1, 2) gives x in [-1, 1] and y in [-2, 2].
        if (Speed != Vector2.zero)
            {
            speed = new Vector2(Random.Range(-Speed.x, Speed.x), Random.Range(-Speed.y, Speed.y));
            }
        if (TurnSpeed != Vector2.zero)
            {
            turnSpeed = Random.Range(TurnSpeed.x, TurnSpeed.y);
            }
        // TurnInit is always applied, so a zero range sets the start angle to 0.
        Vector3 turn = new Vector3(0f, 0f, Random.Range(TurnInit.x, TurnInit.y));
        trans.localEulerAngles = turn;
        if (AlphaSpeed != Vector2.zero)
            {
            alphaSpeed = Random.Range(AlphaSpeed.x, AlphaSpeed.y);
            }
        rend = GetComponent<SpriteRenderer>();
        if (Sprites.Length > 0)
            {
            // Random.Range with int arguments excludes the maximum, so the chosen index is always
            // valid.
            rend.sprite = Sprites[Random.Range(0, Sprites.Length)];
            }
        if (ScaleSpeed != Vector2.zero)
            {
            scaleSpeed = Random.Range(ScaleSpeed.x, ScaleSpeed.y);
            }
        if (GravityX != Vector2.zero)
            {
            gravityX = Random.Range(GravityX.x, GravityX.y);
            }
        if (GravityY != Vector2.zero)
            {
            gravityY = Random.Range(GravityY.x, GravityY.y);
            }
        }

    void FixedUpdate()
        {
        trans.Translate(speed * Game.delta * 0.05f  , Space.World);
        // Fading and shrinking run only for positive rates; a negative range leaves them off.
        if (alphaSpeed > 0.001f)
            {
            Vector4 clr = rend.color;
            // The w component holds alpha, and the particle is destroyed before a value at or
            // below 0.01 is written back.
            clr.w -= alphaSpeed * Game.delta;
            if (clr.w < 0.01f)
                {
                Destroy(gameObject);
                return;
                }
            rend.color = clr;
            }
        if (scaleSpeed > 0.001f)
            {
            trans.localScale = Vector3.MoveTowards(trans.localScale, Vector3.zero, scaleSpeed * Game.delta);
            // MoveTowards shrinks along the straight line to zero, keeping the axes in proportion,
            // so checking x tracks the whole scale.
            if (Mathf.Abs(trans.localScale.x) < 0.01f)
                {
                Destroy(gameObject);
                return;
                }
            }
        if (turnSpeed != 0f)
            {
            trans.Rotate(new Vector3(0f, 0f, turnSpeed) * Game.delta, Space.World);
            }
        // Gravity changes velocity rather than position, so paths curve over time.
        if (gravityX != 0f)
            {
            speed.x += gravityX * Game.delta;
            }
        if (gravityY != 0f)
            {
            speed.y += gravityY * Game.delta;
            }
        // end
        timer -= Game.delta;
        if (timer <= 0f)
            {
            Destroy(gameObject);
            }
        }
    public int GetCount(float f)
        {
        // With Counts (8, 12) and f 0.5, the result is 4 to 6 after rounding up.
        return Mathf.CeilToInt(Random.Range(Counts.x, Counts.y) * f); 
        }

    }
