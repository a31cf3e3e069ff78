/*
 * Spins a transform continuously by alwaysTurns scaled by Game.deltaB and can also pulse its scale
 * in a sine wave around the scale read in Start; PlayIt pauses both.
 */
using UnityEngine;

public class AutoTurn : MonoBehaviour
{
    private Transform trans;
    [HeaderAttribute("Rotate Effect")]
    public bool makeTurn = true;
    public Vector3 alwaysTurns = Vector3.zero;
    public bool isPlay = true;
    [HeaderAttribute("Scale Wave")]
    private Vector3 startScale;
    public bool makeScaleWave;
    public float ScaleWavePower = 1f;
    public float ScaleWaveSpeed = 0.1f;

    // Use this for initialization
    void Start ()
    {
        trans = transform;
        startScale = trans.localScale;
    }
	
	// Update is called once per frame
	void Update ()
    {
		if ( !isPlay )
            {
            return;
            }
        if (makeTurn)
            {
            trans.localEulerAngles += alwaysTurns * Game.deltaB;
            }
        if (makeScaleWave)
            {
            // The wave uses unscaled time, so it keeps pulsing when the time scale is zero. With
            // ScaleWavePower 1 the scale swings between zero and twice startScale.
            Vector3 ft = startScale + startScale * Mathf.Sin(ScaleWaveSpeed * Time.unscaledTime) * ScaleWavePower;
            trans.localScale = ft;
            }
    }
    public void PlayIt( bool _play)
        {
        isPlay = _play;
        }
}
