// Stand-in for the on-screen joystick plug-in: the console player's `stick` command sets its input.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal { get; private set; }
    public float Vertical { get; private set; }

    public void SetInput(float horizontal, float vertical)
    {
        Horizontal = Mathf.Clamp(horizontal, -1f, 1f);
        Vertical = Mathf.Clamp(vertical, -1f, 1f);
    }
}
