using UnityEngine;

/// <summary>
/// Moves through the CharacterController, mixing held horizontal speed with its own gravity.
/// </summary>
public class Movimiento : MonoBehaviour
{
    [SerializeField]
    private float velocidad = 5f;
    [SerializeField]
    private float desaceleracion = 3f;

    [Header("Movimiento")]
    public CharacterController controlador;

    private Vector3 inerciaHorizontal;
    private float velocidadVertical = 0f;
    private Vector3 movimientoTotal;
    [SerializeField]
    private float gravedad = -20f;
    [SerializeField]
    private float fuerzaSalto = 8f;

    void Awake()
    {
        controlador = GetComponent<CharacterController>();
    }

    public void InterruptorController(bool enable)
    {
        if (controlador != null)
        {
            controlador.enabled = enable;
        }
    }

    public void ActualizarMovimientoYAplicar(float entradaX, float entradaZ, bool solicitarSalto)
    {
        // Movimiento horizontal
        CalcularMovimientoHorizontal(entradaX, entradaZ);

        // Movimiento vertical (gravedad y salto)
        ActualizarMovimientoVertical(solicitarSalto);

        // Aplicar movimiento total
        movimientoTotal = inerciaHorizontal + Vector3.up * velocidadVertical;
        controlador.Move(movimientoTotal * Time.deltaTime);
    }

    private void CalcularMovimientoHorizontal(float entradaX, float entradaZ)
    {
        // Normalised so diagonals are no faster than straight moves.
        Vector3 entrada = (transform.right * entradaX + transform.forward * entradaZ).normalized;

        //Usa inercia para suavizar la transición entre casi en movimiento y en movimiento
        if (entrada.magnitude > 0.1f)
        {
            // Any input sets full speed at once; only stopping is smoothed.
            inerciaHorizontal = entrada * velocidad;
        }
        else
        {
            // Lerp with factor 3 times deltaTime: at 0.02 s each frame keeps 94% of the speed,
            // easing towards zero.
            inerciaHorizontal = Vector3.Lerp(inerciaHorizontal, Vector3.zero, desaceleracion * Time.deltaTime);
        }
    }

    private void ActualizarMovimientoVertical(bool solicitarSalto)
    {
        if (controlador.isGrounded)
        {
            // Reinicia la velocidad vertical al tocar el suelo
            if (velocidadVertical < -1f) velocidadVertical = -1f;

            // Gestiona el salto
            if (solicitarSalto)
            {
                velocidadVertical = fuerzaSalto;
            }
        }
        else
        {
            // Aplica la gravedad si no está en el suelo
            velocidadVertical += gravedad * Time.deltaTime;
        }
    }

    // Método para aplicar un impulso vertical directo
    public void AplicarImpulsoVertical(float fuerza)
    {
        velocidadVertical = fuerza;
    }
}
