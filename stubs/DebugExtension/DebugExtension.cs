// Stand-in for the debug-drawing extension library: there is no scene view here, so nothing is drawn.
using UnityEngine;

public static class DebugExtension
{
    public static void DebugCircle(Vector3 position, Vector3 up, Color color, float radius, float duration, bool depthTest)
    {
    }
}
