using UnityEngine;

/// <summary>
/// Representa un arco corto, con características específicas.
/// Hereda de la clase abstracta Arco.
/// </summary>
public class ArcoCorto : Arco
{
    [SerializeField] private int tenacidadArcoLocal = 25;
    [SerializeField] private int tensionMaximaLocal = 75; // Tensión menor
    [SerializeField] private GameObject flechaPrefab;    // Prefab de la flecha
    [SerializeField] private Transform puntoDisparo;     // Punto de disparo de la flecha

    private void Awake()
    {
        IdObjeto = "ArcoCorto";
        TensionMaxima = tensionMaximaLocal;
        TenacidadArco = tenacidadArcoLocal;
        // At 1.2 the two-second cap is reached after about 1.67 seconds of holding.
        MultiplicadorTension = 1.2f; // Se carga más rápido porque este arco es más flexible
    }

    public override void CargarArco()
    {
        if (!CargandoArco)
        {
            Debug.Log("Cargando el Arco Corto...");
            CargandoArco = true;
            CargaActual = 0f;
        }

        // The cap applies one frame late: the last increment can overshoot TiempoMaximoCarga, and
        // the clamp happens on the next call.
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
            // Power is shown as a share of the cap, e.g. 1 of 2 seconds prints 50%; the arrow
            // itself receives no power value.
            Debug.Log($"Flecha disparada con potencia: {CargaActual / TiempoMaximoCarga * 100}%");
            Instantiate(flechaPrefab, puntoDisparo.position, puntoDisparo.rotation);
        }
        else
        {
            Debug.LogError("No se puede disparar el Arco Corto debido a configuraciones incompletas.");
        }

        // Runs on both branches, so a failed shot also discards the accumulated charge.
        CancelarCarga();
    }
}
