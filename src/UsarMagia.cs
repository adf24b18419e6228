using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the set of unlocked spells, the current selection, and spawns the projectile or effect for
/// each spell type.
/// </summary>
public class UsarMagia : MonoBehaviour
{
    public enum TipoDeMagia { Ninguna = 0, Espectro = 1, Levitar = 2, Destruir = 3, DeshacerMagia = 4 }

    // Prefabs de proyectiles
    public GameObject prefabMagiaEspectral;
    public GameObject prefabMagiaDestructiva;
    public GameObject prefabMagiaDeshacerMagia;
    public Transform puntoDeLanzamiento;

    // Magias desbloqueadas y selección actual
    public TipoDeMagia MagiaSeleccionada { get; set; }
    /// <summary>
    /// Unity does not serialize a HashSet, so this set is rebuilt at runtime from magiasIniciales
    /// or from a loaded save.
    /// </summary>
    [SerializeField]
    private HashSet<TipoDeMagia> magiasDesbloqueadas = new HashSet<TipoDeMagia>();
    [SerializeField]
    private List<TipoDeMagia> magiasIniciales = new List<TipoDeMagia>(); // Lista serializada

    // Evento para notificar cuando se desbloquea una magia
    public event System.Action<TipoDeMagia> OnMagiaDesbloqueada;



    /// <summary>
    /// Starting spells go through DesbloquearMagia so listeners subscribed before this point also
    /// receive the unlock event.
    /// </summary>
    void Awake()
    {
        foreach (var magia in magiasIniciales)
        {
            DesbloquearMagia(magia);
        }
    }


    public bool EstaDesbloqueada(TipoDeMagia magia)
    {
        return magiasDesbloqueadas.Contains(magia);
    }

    public void DesbloquearMagia(TipoDeMagia magia)
    {
        // Ninguna means "no spell" and is never stored as unlocked.
        if (magia == TipoDeMagia.Ninguna) return;
        // Add returns false for a duplicate, so the event and log fire only once per spell.
        if (magiasDesbloqueadas.Add(magia))
        {
            Debug.Log(string.Format("Magia '{0}' desbloqueada!", magia));
            OnMagiaDesbloqueada?.Invoke(magia);
        }
    }

    /// <summary>
    /// Lanza el proyectil correspondiente según la magia seleccionada y presionada.
    /// </summary>
    public void LanzarProyectil(TipoDeMagia tipo)
    {
        // The parameter is ignored; the spawned prefab depends only on MagiaSeleccionada, and any
        // type other than Espectro or Destruir spawns nothing.
        if (MagiaSeleccionada == TipoDeMagia.Espectro)
        {
            Instantiate(prefabMagiaEspectral, puntoDeLanzamiento.position, puntoDeLanzamiento.rotation);
        }
        if (MagiaSeleccionada == TipoDeMagia.Destruir)
        {
            Instantiate(prefabMagiaDestructiva, puntoDeLanzamiento.position, puntoDeLanzamiento.rotation);
        }
    }

    /// <summary>
    /// Aplica un impulso de levitación al jugador.
    /// </summary>
    public void Desplazarse(TipoDeMagia tipoDeMagia, Movimiento movimiento)
    {
        if (tipoDeMagia == TipoDeMagia.Levitar && movimiento != null)
        {
            movimiento.AplicarImpulsoVertical(10f);
        }
    }

    /// <summary>
    /// Aplica DeshacerMagia sobre el objetivo con la magia seleccionada.
    /// </summary>
    public void MagiaPAC(TipoDeMagia tipoDeMagia, GameObject objetivo)
    {
        if (tipoDeMagia == TipoDeMagia.DeshacerMagia)
        {
            Debug.Log("Usando DeshacerMagia en " + objetivo?.name);

            // Instancia la magia de DeshacerMagia sobre el objetivo
            if (prefabMagiaDeshacerMagia != null && objetivo != null)
            {
                GameObject magia = Instantiate(prefabMagiaDeshacerMagia, objetivo.transform.position, Quaternion.identity);
                // Parenting makes the effect follow the target and get destroyed along with it.
                magia.transform.SetParent(objetivo.transform);
            }
            else
            {
                Debug.LogWarning("Prefab de DeshacerMagia o objetivo no asignado.");
                // Sin objetivo no hay enemigo al que quitarle el ataque.
                if (objetivo == null) return;
            }

            // Deshabilitar el ataque del enemigo
            var enemigo = objetivo.GetComponent<EnemigoGenerico>();
            if (enemigo != null)
            {
                enemigo.PuedeAtacar = false;
                Debug.Log("Enemigo " + objetivo.name + " no puede atacar debido a DeshacerMagia.");
            }
            else
            {
                Debug.LogWarning("El objetivo " + objetivo.name + " no tiene el componente EnemigoGenerico.");
            }
        }
    }

    public List<TipoDeMagia> ObtenerMagiasDesbloqueadas()
    {
        // Returns a copy, so callers cannot change the internal set.
        return new List<TipoDeMagia>(magiasDesbloqueadas);
    }

    public void CargarMagiasDesbloqueadas(List<TipoDeMagia> loadedMagics)
    {
        // Clearing first makes the loaded list replace the starting spells rather than add to
        // them; spells cleared here raise no event, so listeners are not told they became locked.
        magiasDesbloqueadas.Clear();

        // Desbloqueamos solo este conjunto de magias
        foreach (var magia in loadedMagics)
        {
            DesbloquearMagia(magia);
        }
        Debug.Log(string.Format("[UsarMagia] Magias cargadas: {0}", magiasDesbloqueadas.Count));
    }

    public void ReiniciarMagias()
    {
        magiasDesbloqueadas.Clear();

        foreach (var magia in magiasIniciales)
        {
            // Adds directly rather than through DesbloquearMagia, so nothing is logged per spell;
            // Ninguna is skipped, as there.
            if (magia != TipoDeMagia.Ninguna && magiasDesbloqueadas.Add(magia))
            {
                OnMagiaDesbloqueada?.Invoke(magia); // ← Notifica para actualizar UI
            }
        }

        Debug.Log("[UsarMagia] Magias reseteadas a las iniciales.");
    }
}
