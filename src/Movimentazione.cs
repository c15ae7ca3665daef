/*
 * Drives a Rigidbody from the movement axes relative to the main camera's facing. Speed is capped
 * at velocità, or velocità + 3 while Left Shift is held.
 */
using UnityEngine;

public class Movimentazione : MonoBehaviour
{
    private Rigidbody rb;
    private Camera cam;
    public float velocità = 3;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        cam = Camera.main;
    }

    private void FixedUpdate()
    {
        if (velocità > 0)
        {
            Vector3 force = cam.transform.localRotation * new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized * 100f;
            // Vertical force is dropped, so pitching the camera shortens the push instead of
            // lifting the body.
            force.y = 0;
            rb.AddForce(force, ForceMode.Acceleration);
            if (Input.GetKey(KeyCode.LeftShift)) rb.velocity = Vector3.ClampMagnitude(rb.velocity, velocità + 3);
            else rb.velocity = Vector3.ClampMagnitude(rb.velocity, velocità);
        }
        
    }
}
