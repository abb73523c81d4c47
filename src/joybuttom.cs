using UnityEngine;

/// <summary>
/// The on-screen dash button, on the object named JoyButton: press is true while it is held.
/// </summary>
public class joybuttom : MonoBehaviour
{
    public bool press;
}
