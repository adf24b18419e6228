/*
 * Turns mouse movement into first-person look. Horizontal input yaws the whole object, and
 * vertical input pitches the main camera within clamped limits. Mirar is called each frame by its
 * owner and relies on Awake having cached the main camera first.
 */
using UnityEngine;

public class ControlCamaraJugador : MonoBehaviour
{
    [SerializeField]
    private float rotationSensibility = 200f;
    [SerializeField]
    private float cameraVerticalAngleLimitUp = 60f;
    [SerializeField]
    private float cameraVerticalAngleLimitDown = -70f;

    private Transform _posicionCamaraJugador;
    private Vector3 rotationInput = Vector3.zero;
    private float cameraVerticalAngle;
    public Transform PosicionCamaraJugador
    {
        get { return _posicionCamaraJugador; }
    }
    private void Awake()
    {
        _posicionCamaraJugador = Camera.main.transform;
    }

    public void Mirar()
    {
        rotationInput.x = Input.GetAxis("Mouse X") * rotationSensibility * Time.deltaTime;
        rotationInput.y = Input.GetAxis("Mouse Y") * rotationSensibility * Time.deltaTime;

        transform.Rotate(Vector3.up * rotationInput.x);

        cameraVerticalAngle += rotationInput.y;
        // Accumulated pitch stays between the two limits. For example, at 58 with +5 input it
        // stops at 60.
        cameraVerticalAngle = Mathf.Clamp(cameraVerticalAngle, cameraVerticalAngleLimitDown, cameraVerticalAngleLimitUp);
        // Pitch is negated because a positive Euler X tilts the camera down.
        _posicionCamaraJugador.localRotation = Quaternion.Euler(-cameraVerticalAngle, 0, 0);
    }
}
