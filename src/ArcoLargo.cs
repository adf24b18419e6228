using UnityEngine;

/// <summary>
/// Representa un arco largo, con características específicas.
/// Hereda de la clase abstracta Arco.
/// </summary>
public class ArcoLargo : Arco
{
    [SerializeField] private int tenacidadArcoLocal = 50;
    [SerializeField] private int tensionMaximaLocal = 150; // Tensión alta
    [SerializeField] private GameObject flechaPrefab;    // Prefab de la flecha
    [SerializeField] private Transform puntoDisparo;     // Punto de disparo de la flecha

    private void Awake()
    {
        IdObjeto = "ArcoLargo";
        TensionMaxima = tensionMaximaLocal;
        TenacidadArco = tenacidadArcoLocal;
        // At 0.8 the two-second cap takes 2.5 seconds of holding to reach.
        MultiplicadorTension = 0.8f; // Se carga más lento pero dispara más potente
    }

    public override void CargarArco()
    {
        if (!CargandoArco)
        {
            Debug.Log("Cargando el Arco Largo...");
            CargandoArco = true;
            CargaActual = 0f;
        }

        // The last increment may overshoot the cap by one frame until the next call clamps it.
        if (CargaActual < TiempoMaximoCarga)
        {
            CargaActual += Time.deltaTime * MultiplicadorTension;
        }
        else
        {
            CargaActual = TiempoMaximoCarga;
        }
    }

    public override void DispararArco()
    {
        if (CargandoArco && flechaPrefab != null && puntoDisparo != null)
        {
            // The logged share is CargaActual over TiempoMaximoCarga; nothing passes it on to the
            // arrow.
            Debug.Log($"Flecha disparada con potencia: {CargaActual / TiempoMaximoCarga * 100}%");
            Instantiate(flechaPrefab, puntoDisparo.position, puntoDisparo.rotation);
        }
        else
        {
            Debug.LogError("No se puede disparar el Arco Largo debido a configuraciones incompletas.");
        }

        // Clearing the charge on every path prevents the next draw from inheriting this one's
        // value.
        CancelarCarga();
    }
}
