using UnityEngine;

/// <summary>
/// A crease on a garment at the ironing station; the iron wears it away while it stays over it.
/// </summary>
public class Piega : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public int resistance = 5;
    private int wear;

    public void Reset()
    {
        wear = resistance;
        spriteRenderer.enabled = true;
    }

    /// <summary>
    /// Wears the crease by one and hides it once worn out; returns false when it was already gone.
    /// </summary>
    public bool Damage()
    {
        if (!spriteRenderer.enabled)
        {
            return false;
        }
        wear--;
        if (wear <= 0)
        {
            spriteRenderer.enabled = false;
        }
        return true;
    }
}
