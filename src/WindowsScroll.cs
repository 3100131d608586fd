using UnityEngine;

/// <summary>
/// The one-on-one screen's list of rooms; each room is a WindowsScrollCell.
/// </summary>
public class WindowsScroll : MonoBehaviour
{
}
