/*
 * The other part of PointsOfInterestIndicators: where the line through a1 and a2 meets the line
 * through b1 and b2, used to pin an indicator to the HUD edge.
 */
using UnityEngine;

public partial class PointsOfInterestIndicators
{
    /// <summary>
    /// Sets result to the point where the two (endless) lines cross and returns true; parallel
    /// lines leave result as it was and return false.
    /// </summary>
    static bool LineIntersectionPoint(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, ref Vector2 result)
    {
        Vector2 da = a2 - a1;
        Vector2 db = b2 - b1;
        float cross = da.x * db.y - da.y * db.x;
        if (cross == 0)
        {
            return false;
        }

        Vector2 ab = b1 - a1;
        float t = (ab.x * db.y - ab.y * db.x) / cross;
        result = a1 + da * t;
        return true;
    }
}
