// Stand-in for the touch Joystick asset, not the asset itself: the stick's values, set by whoever drives it.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal, Vertical;
}
