/*
 * Animates a sprite by mapping a float frame position onto the Frames array, and can also offset,
 * rotate and flip its transform relative to the pose captured in Init. When AutoPlay is nonzero
 * and frames exist, Awake runs Init and shows the first frame. Update then advances the position
 * each frame in one of three ways: as a loop (AutoPlay 1), as a ping-pong driven by total time
 * (2), or as a one-shot that stops at either end (any other nonzero value). Anim reads rend and
 * trans, so Init must run before any outside call to Anim.
 */
using UnityEngine;

public class Animer : MonoBehaviour
{
    public float AutoSpeed = 0.1f;
    public float AutoFrame = 6.5f;
    
    private SpriteRenderer rend;
    [HideInInspector]
    public int CurrFrame=0;
    [HideInInspector]
    public Transform trans;
    private Vector3 initPos;
    private Vector3 initScale;
    [HideInInspector]
    public bool noFrames;
    public Sprite[] Frames;
    public Animer MyParent;
    public int MyParentID=0;

    private Vector2 PivotPos;
    public bool isPlay = true;
    public bool OnlyFrames;


    [HeaderAttribute("Auto Animation")]
    public int AutoPlay;
    public bool RandomFrame;
    public bool DeleteByEnd;


    public void PlayIt(bool _play)
        {
        isPlay = _play;
        }
    void Awake ()
    {
        if (AutoPlay != 0)
            {
            if( Frames.Length > 0 )
                {
                Init();
                if (RandomFrame)
                    {
                    // Subtracting 0.001 keeps the random start below Frames.Length, so the floored
                    // index stays in range; with 4 frames the start falls in [0, 3.999).
                    AutoFrame = Random.Range(0, Frames.Length - 0.001f);
                    }
                Anim(AutoFrame);
                }
            else
                {
                // An empty array switches auto play off, so Update skips all frame stepping for
                // this object.
                AutoPlay = 0;
                }
            }
    }
	
	// Update is called once per frame
	void Update ()
    {
		if (!isPlay)
            {
            return;
            }
        if (AutoPlay != 0)
            {
            switch(AutoPlay)
                {
                case 1:
                    // AutoSpeed is in frames per second: with AutoSpeed 0.1 the position gains 0.1
                    // frame each second and wraps back to 0 past the last frame.
                    AutoFrame = Mod(AutoFrame + Time.deltaTime * AutoSpeed, Frames.Length );
                    Anim(AutoFrame);
                        break;
                case 2:
                    // Mode 2 adds total time without storing the result, so AutoFrame acts as a
                    // fixed phase offset and the shown position bounces between 0 and just under
                    // Frames.Length.
                    float ft = Pong(AutoFrame + Time.time * AutoSpeed, Frames.Length);
                    Anim(ft);
                    break;
                default:
                    AutoFrame += Time.deltaTime * AutoSpeed;
                    // A negative AutoSpeed plays the one-shot backward, and reaching 0 clamps the
                    // position and ends auto play.
                    if (AutoFrame < 0)
                        {
                        AutoFrame = 0;
                        AutoPlay = 0;
                        }
                    
                    if (AutoFrame > Frames.Length - 1)
                        {
                        AutoFrame = Frames.Length - 1;
                        AutoPlay = 0;
                        // Destruction happens only at the last frame, not when a backward run
                        // reaches 0.
                        if (DeleteByEnd)
                            {
                            Destroy(gameObject);
                            }
                        }
                    
                    Anim(AutoFrame);
                    break;
                }
            }
    }
    float Pong(float f, float l)
        {
        // Shortening the range by 0.001 keeps the result strictly below Frames.Length, so
        // FloorToInt never lands one past the last frame.
        l -= 0.001f;
        return Mathf.PingPong(f, l);
        }
    float Mod(float f, float l)
        {
        // Example: with 4 frames Repeat(4.0, 3.999) gives 0.001, which floors to frame 0 rather
        // than to index 4.
        l -= 0.001f;
        return Mathf.Repeat(f, l);
        }

    public void Init()
    {
            rend = GetComponent<SpriteRenderer>();
        if ( Frames != null )
            {
            // An empty first slot is filled from the renderer's current sprite, so the sprite set
            // in the scene becomes frame 0.
            if( Frames.Length > 0 && ! Frames[0] )
                Frames[0] = rend.sprite;
            if (Frames.Length <= 0)
                {
                noFrames = true;
                }
            }
        trans = transform;
        // Local position and scale are captured once; every Anim call places the object relative
        // to initPos.
        initPos = trans.localPosition;
        initScale = trans.localScale;
        Anim( 0f );
    }

    public void Anim( float ffr, float x = 0f, float y = 0f, int ang = 0, bool flipX = false, bool flipY = false )
    {
        // A position of -0.01 or lower hides the renderer and returns, so negative values act as a
        // hide command. For example, -1 hides the sprite, while -0.005 still shows frame 0 because
        // its floor of -1 is clamped.
        if (ffr > -0.01f)
            {
            if (!rend.enabled)
                {
                rend.enabled = true;
                }
            }
        else
            {
            if (rend.enabled )
                {
                rend.enabled = false;
                }
            return;
            }
        if (!noFrames)
            {
            int fr = Mathf.FloorToInt(ffr);
            // Out-of-range positions are clamped; with 4 frames, 7.3 shows frame 3.
            fr = Mathf.Clamp(fr, 0, Frames.Length - 1);
            CurrFrame = fr;
            if (rend.sprite != Frames[fr])
                rend.sprite = Frames[fr];
            }

        if (OnlyFrames)
            {
            return;
            }

        // PivotPos is treated as hundredths of a unit and is added on top of the x and y offsets.
        trans.localPosition = initPos + new Vector3(x + PivotPos.x*0.01f, y + PivotPos.y*0.01f, 0f);
        // Each property is compared before it is written, so the transform and renderer are
        // touched only when a value changes.
        if (trans.localEulerAngles.z != ang)
            {
            trans.localEulerAngles = new Vector3(0f, 0f, ang);
            }
        if (rend.flipX != flipX)
                rend.flipX = flipX;
        if (rend.flipY != flipY)
            rend.flipY = flipY;
        }

    }
