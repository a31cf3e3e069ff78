/*
 * Scrolls a material's main or bump texture offset in a straight line, recomputing the offset from
 * zero times total game time each frame.
 */
using UnityEngine;
public class TextureMover : MonoBehaviour
{
    public Vector2 scrollSpeed = new Vector2(0.1f, 0.05f);
    public bool Bump;

    private Renderer rend;
    private Vector2 startOffset;

    void Awake()
    {
        rend = GetComponent<Renderer>();
        // Reading material gives this renderer its own material instance, so the scrolling does
        // not reach other renderers that share the asset.
        startOffset.x = rend.material.mainTextureOffset.x;
        startOffset.y = rend.material.mainTextureOffset.y;
    }
    void Update()
    {
        Vector2 off = Vector2.zero;
        off.x = scrollSpeed.x * Time.time;
        off.y = scrollSpeed.y * Time.time;
        if (!Bump)
            rend.material.SetTextureOffset("_MainTex", off);
        else
            rend.material.SetTextureOffset("_BumpMap", off);
    }
}
