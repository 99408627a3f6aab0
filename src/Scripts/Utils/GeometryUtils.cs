/*
 * Returns the point on a segment that lies closest to a given point.
 */
using UnityEngine;

public static class GeometryUtils
{
    public static Vector3 ProjectPointOnLineSegment(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        Vector3 line = lineEnd - lineStart;
        Vector3 toPoint = point - lineStart;
        float lengthSquared = line.x * line.x + line.y * line.y + line.z * line.z;
        // A zero-length segment collapses to its start, which also avoids dividing by zero.
        if (lengthSquared == 0f)
        {
            return lineStart;
        }
        // t is the projection's fraction along the segment, clamped to its ends. For the segment
        // (0,0,0) to (2,0,0) and point (3,1,0): 6 / 4 = 1.5, clamped to 1, gives (2,0,0).
        float t = Mathf.Clamp((toPoint.x * line.x + toPoint.y * line.y + toPoint.z * line.z) / lengthSquared, 0f, 1f);
        return new Vector3(lineStart.x + line.x * t, lineStart.y + line.y * t, lineStart.z + line.z * t);
    }
}
