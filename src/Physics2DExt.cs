using UnityEngine;

public static class Physics2DExt
{

    /// <summary>
    /// Scales and rotates the box and fires it off in the z direction (into the screen).
    /// </summary>
    /// <param name="transform">Where to put the box. Also uses its rotation.</param>
    /// <param name="collider">The collider containing the cast size.</param>
    /// <returns>The resulting RaycastHit2D.</returns>
    public static RaycastHit2D NGUIBoxColliderZCast(Transform transform, BoxCollider2D collider)
    {
        // The collider size is scaled by the first UIRoot's scale to get world units; a zero
        // direction makes this an overlap test at the spot.
        return Physics2D.BoxCast(transform.position, Vector2.Scale(collider.size, UIRoot.list[0].transform.localScale), transform.eulerAngles.z, Vector2.zero);
    }

    public static RaycastHit2D[] NGUIBoxColliderZCastAll(Transform transform, BoxCollider2D collider)
    {
        return Physics2D.BoxCastAll(transform.position, Vector2.Scale(collider.size, UIRoot.list[0].transform.localScale), transform.eulerAngles.z, Vector2.zero);
    }

    /// <summary>
    /// Returns the first hit whose tag matches, and a default hit with false when none match.
    /// </summary>
    public static bool NGUICollisionByTag(Transform transform, BoxCollider2D collider, string tag, out RaycastHit2D outHit)
    {
        RaycastHit2D[] hits = NGUIBoxColliderZCastAll(transform, collider);
        foreach (RaycastHit2D hit in hits)
        {
            // Skips hits that have no transform.
            if (!hit.transform)
            {
                continue;
            }
            if (hit.transform.CompareTag(tag))
            {
                outHit = hit;
                return true;
            }
        }
        outHit = new RaycastHit2D();
        return false;
    }
}
