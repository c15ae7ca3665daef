/*
 * Mouse look for a first-person camera. Each late frame, raw mouse axes are scaled into an
 * accumulated yaw and pitch, and the pitch is clamped. The transform then eases toward that
 * rotation. Escape quits unless the credits panel is open.
 */
using UnityEngine;

public class FPCamera : MonoBehaviour
{
    [Header("Rotazione Camera")]
    [Range(0.1f, 2f)]
    public float vSensibility = 1f, hSensibility = 1f;
    public string mouseX = "Mouse X";
    public string mouseY = "Mouse Y";
    public float vMaxAngle = 15, vMinAngle = -15;
    private Vector3 Angle;
    public float rotationLerp;
    // Start is called before the first frame update
    void Start()
    {
        Angle = transform.rotation.eulerAngles;
        // Euler angles come back in 0..360, so 350 becomes -10 here, matching the signed
        // vMinAngle..vMaxAngle clamp.
        if (Angle.x > 180) Angle.x -= 360;
    }

    private void LateUpdate()
    {
        if (!StartMenu.creditsOpen && Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
        float time = Time.smoothDeltaTime;

        float mX = Input.GetAxisRaw(mouseX);
        float mY = Input.GetAxisRaw(mouseY);
        if (mX != 0)
        {
            Angle.y += hSensibility * mX * 50f * time;
        }
        if (mY != 0)
        {
            Angle.x -= vSensibility * mY * 50f * time;
            Angle.x = Mathf.Clamp(Angle.x, vMinAngle, vMaxAngle);
        }

        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(Angle), rotationLerp * time);
    }
}
