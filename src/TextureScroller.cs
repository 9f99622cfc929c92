using System.Collections;
using UnityEngine;

/// <summary>
/// Scrolls the main texture of its renderer by moving the texture's UV offset; the shot
/// indicator slides its arrow texture in step with the hand.
/// </summary>
public class TextureScroller : MonoBehaviour
{
    private Material _material;

    /// <summary>
    /// The renderer's material, fetched on first use.
    /// </summary>
    private Material ScrolledMaterial
    {
        get
        {
            if (_material == null)
            {
                _material = GetComponent<Renderer>().material;
            }
            return _material;
        }
    }

    /// <summary>
    /// Sets the UV offset of the texture at once.
    /// </summary>
    public void SetTextureUV(float u, float v)
    {
        ScrolledMaterial.mainTextureOffset = new Vector2(u, v);
    }

    /// <summary>
    /// After delay seconds, slides the UV offset from where it is to target over duration seconds.
    /// Starts its own coroutine, so the caller does not.
    /// </summary>
    public void SlideTextureCoroutine(Vector2 target, float duration, float delay)
    {
        StartCoroutine(SlideTexture(target, duration, delay));
    }

    private IEnumerator SlideTexture(Vector2 target, float duration, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        Vector2 start = ScrolledMaterial.mainTextureOffset;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            Vector2 offset = Vector2.Lerp(start, target, elapsed / duration);
            SetTextureUV(offset.x, offset.y);
            yield return null;
            elapsed += Time.deltaTime;
        }

        SetTextureUV(target.x, target.y);
    }
}
