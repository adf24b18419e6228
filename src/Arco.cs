using UnityEngine;

/// <summary>
/// Representa un arco,  el cual permite disparar flechas a distancia.
/// Implementa comportamientos comunes para arcos y delega ciertos aspectos a las clases hijas.
/// </summary>
public abstract class Arco : MonoBehaviour, IEquipable, ICogible
{
    public string IdObjeto { get; set; } = "ArcoGenerico";

    protected Jugador usuarioArco { get; set; }           // Referencia al usuario
    protected float TiempoMaximoCarga { get; set; } = 2f; // Tiempo máximo de carga en segundos
    protected int TenacidadArco { get; set; } = 50;       // Tenacidad del arco (resistencia al uso)
    protected int TensionMaxima { get; set; } = 100;      // Tensión máxima del arco
    protected bool CargandoArco { get; set; } = false;    // Indica si el arco está siendo cargado
    protected float CargaActual { get; set; } = 0f;       // Carga actual acumulada
    protected float MultiplicadorTension { get; set; } = 1f; // Modifica la tensión según el tipo de arco

    // Eventos para comunicar estados del arco
    public event System.Action<string> OnArcoDestruido; // Evento cuando el arco es destruido
    public event System.Action<float> OnDisparo;        // Evento cuando se realiza un disparo

    /// <summary>
    /// Usuario del arco.
    /// </summary>
    public Jugador Usuario
    {
        get => usuarioArco;
        set => usuarioArco = value;
    }

    /// <summary>
    /// Indica si el arco está equipado.
    /// </summary>
    public bool Equipado { get; set; }

    /// <summary>
    /// Indica si el arco ha sido recogido.
    /// </summary>
    public virtual bool Recogido { get; set; }

    /// <summary>
    /// Método abstracto para la carga del arco.
    /// </summary>
    public abstract void CargarArco();

    /// <summary>
    /// Método abstracto para disparar el arco.
    /// </summary>
    public abstract void DispararArco();

    /// <summary>
    /// Inicia la carga del arco si el usuario está asignado.
    /// </summary>
    public virtual void IniciarCarga()
    {
        if (usuarioArco == null)
        {
            Debug.LogError("No se puede cargar el arco sin un usuario asignado.");
            return;
        }

        // Only the flag is set here; CargaActual keeps its old value, so a restart after a shot
        // resumes from zero only because CancelarCarga cleared it.
        CargandoArco = true;
        Debug.Log("Carga del arco iniciada.");
    }

    /// <summary>
    /// Cancela la carga actual del arco.
    /// </summary>
    public virtual void CancelarCarga()
    {
        CargandoArco = false;
        // Resetting the charge as well as the flag means the next CargarArco starts counting from
        // zero.
        CargaActual = 0f;
        Debug.Log("Carga del arco cancelada.");
    }

    /// <summary>
    /// Destruye el arco y notifica el evento.
    /// </summary>
    protected void DestruirArco()
    {
        // Subscribers get the id before Destroy, and Destroy only takes effect at the end of the
        // frame, so handlers can still read this component.
        Debug.LogError($"El arco {IdObjeto} ha sido destruido.");
        OnArcoDestruido?.Invoke(IdObjeto);
        Destroy(gameObject);
    }

    /// <summary>
    /// Dispara una flecha según la potencia actual.
    /// </summary>
    /// <param name="potencia">Potencia del disparo, entre 0 y 1.</param>
    protected void LanzarDisparo(float potencia)
    {
        // Callers are expected to pass a share between 0 and 1, which the log then shows as a
        // percentage, e.g. 0.5 prints 50%.
        OnDisparo?.Invoke(potencia);
        Debug.Log($"Flecha disparada con potencia: {potencia * 100}%");
    }
}
