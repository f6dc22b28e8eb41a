using UnityEngine;

/// <summary>
/// A tear on the sewing path; it is sewn when it passes under the needle.
/// </summary>
public class Strappo : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public void Reset()
    {
        spriteRenderer.enabled = true;
    }

    public void Done()
    {
        spriteRenderer.enabled = false;
    }
}
