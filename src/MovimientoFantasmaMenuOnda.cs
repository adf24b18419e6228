using UnityEngine;

/// <summary>
/// Menu decoration: moves at a constant horizontal speed with a sine bob around its starting Y, and
/// turns around when it leaves the camera view.
/// </summary>
public class MovimientoFantasmaMenuOnda : MonoBehaviour
{
    [Header("Movimiento Horizontal")]
    public float velocidadHorizontal = 5f;
    public Vector3 direccionInicialHorizontal = new Vector3(-1f, 0f, 0f); // Por defecto se mueve a la izquierda

    [Header("Movimiento Vertical (Onda)")]
    public float amplitudOnda = 1f; // Qué tan alto/bajo se mueve del centro
    public float frecuenciaOnda = 1f; // Qué tan rápido oscila la onda

    private Vector3 direccionActualHorizontal;
    private bool isMovingRight; // Para saber la dirección actual y manejar el rebote
    private float posicionInicialY; // Posición Y central de la onda

    void Start()
    {
        posicionInicialY = transform.position.y;
        // The direction is normalized so that velocidadHorizontal alone sets the speed; a zero
        // vector leaves it standing still.
        direccionActualHorizontal = direccionInicialHorizontal.normalized;

        // Establecer el estado inicial de isMovingRight
        if (direccionInicialHorizontal.x > 0)
        {
            isMovingRight = true;
        }
    }

    void Update()
    {
        // 1. Movimiento Horizontal constante
        Vector3 movimientoHorizontal = direccionActualHorizontal * velocidadHorizontal * Time.deltaTime;

        // 2. Movimiento Vertical (Onda Sinusoidal)
        float movimientoVertical = Mathf.Sin(Time.time * frecuenciaOnda * Mathf.PI * 2) * amplitudOnda;

        // 3. Aplicar movimiento combinado
        Vector3 nuevaPosicion = transform.position + movimientoHorizontal;
        // Y is set absolutely from Time.time rather than added, so the bob never drifts away from
        // posicionInicialY.
        nuevaPosicion.y = posicionInicialY + movimientoVertical; // Sobrescribir la Y con el valor de la onda

        transform.position = nuevaPosicion;
    }

    /// <summary>
    /// Called once the renderer is no longer seen by any camera, including the Scene view camera in
    /// the editor.
    /// </summary>
    void OnBecameInvisible()
    {
        // Invertir la dirección horizontal
        direccionActualHorizontal = -direccionActualHorizontal;

        // Voltear el sprite (ajusta el eje Y de rotación si tu fantasma mira hacia arriba/abajo)
        transform.Rotate(0, 180, 0); // Esto voltea horizontalmente el sprite.

        // Actualizar el estado de isMovingRight
        isMovingRight = !isMovingRight;
    }
}
