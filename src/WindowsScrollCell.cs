using UnityEngine;

/// <summary>
/// One room of the one-on-one list; idx is the room index its play button passes on.
/// </summary>
public class WindowsScrollCell : MonoBehaviour
{
    public int idx;
}
