using UnityEngine;

/// <summary>
/// On-screen joystick. NGUI sends OnPress and OnDrag to it; Player reads isPressed and dir.
/// </summary>
public class UIJoystick : MonoBehaviour {

    public Transform thumb;
    public float radius = 100f;

    public bool isPressed;
    public Vector2 dir;

    void OnPress(bool pressed) {
        isPressed = pressed;
        if (!pressed) {
            JoystickReset();
        }
    }

    // The thumb follows the drag but stays within radius; dir is its offset over radius.
    void OnDrag(Vector2 delta) {
        Vector2 offset = (Vector2)thumb.localPosition + delta;
        if (offset.magnitude > radius) {
            offset = offset.normalized * radius;
        }
        thumb.localPosition = offset;
        dir = offset / radius;
    }

    // The joystick was moved under a finger: the thumb re-centres there and counts as pressed.
    public void JoystickMoved() {
        thumb.localPosition = Vector3.zero;
        dir = Vector2.zero;
        isPressed = true;
    }

    public void JoystickReset() {
        thumb.localPosition = Vector3.zero;
        dir = Vector2.zero;
        isPressed = false;
    }
}
