using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base enemy: starts a fight when the player is inside its trigger and in line of sight, pushes
/// the player back on its turn, and unlocks magiaAlMorir when it dies.
/// </summary>
public class EnemigoGenerico : MonoBehaviour, IDaniable
{
    [Header("Estadisticas Base")]
    [SerializeField] protected int vidaInicial = 100;
    protected int vidaActual;

    // Retraso en segundos antes de que el GameObject se destruya después de marcarlo como derrotado.
    [SerializeField] protected float deathAnimationDelay = 0.1f; 

    /// <summary>
    /// Sight range in world units for the line-of-sight raycast and its gizmo.
    /// </summary>
    [SerializeField] protected float maxDistance = 12f;

    [Header("Deteccion del Jugador")]
    // La máscara de capa (Layer Mask) utilizada para detectar al jugador, por ejemplo, 'Player'.
    public LayerMask capaJugador;
    // La máscara de capa para obstáculos que podrían bloquear la visión, por ejemplo, 'Default'.
    public LayerMask capasObstaculos;

    [Header("Configuracion Ataque")]
    [SerializeField] private float fuerzaEmpuje = 20f;    // Define qué tan fuerte es el empuje.
    [SerializeField] private float duracionEmpuje = 0.5f; // Define cuánto tiempo dura el control del pj
    
    [Tooltip("Retraso en segundos desde que se inicia el ataque hasta que se aplica el empuje al jugador. Ajustar según la animación de ataque.")]
    [SerializeField] private float delayImpactoAtaque = 0.5f;

    public bool PuedeAtacar { get; set; } = true;
    
    [Header("Recompensa de Magia")]
    [SerializeField] private UsarMagia.TipoDeMagia magiaAlMorir = UsarMagia.TipoDeMagia.Ninguna; // Magia que se desbloqueará

    private bool estaEnCombate;
    private bool jugadorEnRango; // Para saber si el jugador está dentro del trigger
    private GameObject _jugadorGOEnRango; // Referencia al GameObject del jugador que entró en el trigger

    protected Animator animator;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        vidaActual = vidaInicial;
        estaEnCombate = false;
        jugadorEnRango = false;
        _jugadorGOEnRango = null;
        PuedeAtacar = true; // Por defecto, el enemigo puede atacar

        if (animator != null) {
            animator.SetBool("IsIdle", true);
        } else {
            Debug.LogError($"Animator no encontrado en {gameObject.name}");
        }
    }

    protected virtual void Update()
    {
        // Si el jugador está en rango, no está ya en combate, y no hay OTRO combate iniciándose (incluyendo enfriamiento)
        if (jugadorEnRango && !estaEnCombate && SistemaDeCombate.Instancia != null && !SistemaDeCombate.Instancia.EstaEnCombateActivo())
        {
            if (PuedeVerAlJugador(_jugadorGOEnRango?.GetComponent<Collider>())) 
            {   
                LlamarAIniciarCombate();
            }
        }
    }

    public virtual void RecibirDanio(int cantidadDanio)
    {
        vidaActual -= cantidadDanio;
        Debug.Log($"{gameObject.name} ha recibido {cantidadDanio} de danio.");
        // Clamped so life never goes negative; any damage that reaches 0 kills.
        if (vidaActual < 0) vidaActual = 0; 
        
        if (vidaActual <= 0)
        {
            Morir(); 
        }
    }

    protected virtual void Morir()
    {
        if (vidaActual > 0) return; // No ejecutar si ya no está muerto (doble chequeo)

        // Desactivar colisionador para que no interfiera inmediatamente y el jugador pueda pasar.
        Collider miCollider = GetComponent<Collider>();
        // Disabled first so the trigger and raycasts stop reacting during the destroy delay.
        if (miCollider != null) miCollider.enabled = false;
        
        // Opcional: Desactivar Rigidbody si es necesario para que no "caiga" o interactúe más tiempo.
        Rigidbody miRigidbody = GetComponent<Rigidbody>();
        if (miRigidbody != null) miRigidbody.isKinematic = true; // Hace que no responda a fuerzas físicas pero sigue colisionando si isKinematic es true

        if (SistemaDeGestionDeDatos.Instance != null)
        {
            // Registered by GameObject name, so enemies that share a name are recorded as one.
            SistemaDeGestionDeDatos.Instance.RegisterDestroyedObject(this.gameObject.name);
        }
        else
        {
            Debug.LogError("GameManager.Instance es null al morir el enemigo. No se registrará como derrotado.");
        }
        // Avisar al sistema de combate para finalizar
        if (SistemaDeCombate.Instancia != null)
        {
            // Must run before the destroy so the combat system still sees this object as the
            // current enemy.
            SistemaDeCombate.Instancia.EnemigoDerrotado(this.gameObject, this.magiaAlMorir);
        }
        else
        {
            Debug.LogError("SistemaDeCombate.Instancia es null al morir el enemigo!");
        }

        Debug.Log($"{gameObject.name} está muriendo!");
        Invoke(nameof(DestruirEnemigo), deathAnimationDelay);
    }

    protected void DestruirEnemigo()
    {
        Destroy(this.gameObject);
    }

    public virtual void Atacar(GameObject objetivo) 
    {
        if (animator != null && PuedeAtacar)
        {
            animator.SetBool("IsIdle", false);
            animator.SetTrigger("Atacar"); // Activar animación de ataque
            Debug.Log($"{gameObject.name} activó el trigger 'Atacar'");
        }
        else if (animator == null) // Log de error si no hay animator
        {
            Debug.LogError($"Animator es null en {gameObject.name}. No se puede activar la animación de ataque.");
        }
        else if (!PuedeAtacar) // Si puedeAtacar es false, registrar y terminar el ataque
        {
            // When attacking is disabled the turn passes straight back to the player without
            // pushing and without ending the fight.
            SistemaDeCombate.Instancia.CambiarTurno(); 
            return;
        }

        // Also reached when the animator is missing, so the push and the end of the fight still
        // happen.
        StartCoroutine(RutinaDeAtaqueConEmpujeCC(objetivo));
    }

    // Corutina para manejar el empuje con CharacterController.Move()
    protected IEnumerator RutinaDeAtaqueConEmpujeCC(GameObject objetivo)
    {
        if (delayImpactoAtaque > 0)
        {
            yield return new WaitForSeconds(delayImpactoAtaque);
        }

        // Intentar obtener el CharacterController y el script Jugador del objetivo
        Jugador scriptJugador = objetivo.GetComponent<Jugador>();
        CharacterController ccJugador = objetivo.GetComponent<CharacterController>();

        if (ccJugador != null && scriptJugador != null)
        {
            Debug.Log($"{gameObject.name} aplicando empuje a {objetivo.name} después del delay.");

            // Guardar estado original y deshabilitar movimiento del jugador
            bool puedeMoverseOriginal = scriptJugador.PuedeMoverse;
            scriptJugador.PuedeMoverse = false;

            // Calcular la dirección del empuje (desde el pecho del enemigo hacia atrás en la dirección del jugador)
            // Si este script está en el GOLEM y el objetivo es el jugador:
            Vector3 direccionEmpuje = (objetivo.transform.position - transform.position).normalized;
            // Opcional: mantener el empuje en horizontal si el jugador no salta mucho durante el combate
            direccionEmpuje.y = 0; 
            direccionEmpuje = direccionEmpuje.normalized;

            float tiempoPasado = 0f;
            while (tiempoPasado < duracionEmpuje)
            {
                // Mover el CharacterController
                // Usamos Time.deltaTime para que el empuje sea independiente del framerate
                ccJugador.Move(direccionEmpuje * fuerzaEmpuje * Time.deltaTime);
                
                tiempoPasado += Time.deltaTime;
                yield return null; // Esperar al siguiente frame
            }

            // Restaurar movimiento del jugador (el SistemaDeCombate.FinalizarCombate también lo hará eventualmente)
            scriptJugador.PuedeMoverse = puedeMoverseOriginal;
        }
        else
        {
            if (ccJugador == null) Debug.LogError($"El objetivo {objetivo.name} no tiene CharacterController. No se puede empujar con Move.");
            if (scriptJugador == null) Debug.LogError($"El objetivo {objetivo.name} no tiene script Jugador. No se puede gestionar el estado PuedeMoverse.");
            // Si no se puede empujar, esperar el tiempo de la animación/ataque igualmente.
            yield return new WaitForSeconds(duracionEmpuje > 0 ? duracionEmpuje : 0.2f); 
        }
        
        // Finalizar el combate DESPUÉS de que el empuje haya concluido.
        if (SistemaDeCombate.Instancia != null)
        {
            Debug.Log($"{gameObject.name} finaliza el combate después de atacar.");
            // Called only after the push so the player cannot move or start another fight
            // mid-push.
            SistemaDeCombate.Instancia.FinalizarCombatePorAtaqueEnemigo();
        }
        else
        {
            Debug.LogError("SistemaDeCombate.Instancia es null. No se puede finalizar el combate.");
        }
    }

    protected void LlamarAIniciarCombate()
    {
        // No se inicia si el SistemaDeCombate está en enfriamiento
        if (!estaEnCombate && SistemaDeCombate.Instancia != null && !SistemaDeCombate.Instancia.EstaEnCombateActivo() && SistemaDeCombate.Instancia.turno != SistemaDeCombate.EstadoTurnos.EnEnfriamiento)
        {
            SistemaDeCombate.Instancia.IniciarCombate(this.gameObject);
            // Set only after IniciarCombate accepted this enemy, so a rejected start does not lock
            // out this enemy.
            estaEnCombate = true; // Marcar que hemos iniciado combate con este enemigo
        }
        if (SistemaDeCombate.Instancia == null)
        {
            Debug.LogError("SistemaDeCombate.Instancia is null!");
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // No intentar iniciar nada si apenas se está inicializando o si el sistema de combate no está listo
        if (SistemaDeCombate.Instancia == null || estaEnCombate || SistemaDeCombate.Instancia.turno == SistemaDeCombate.EstadoTurnos.EnEnfriamiento)
        { 
            // Solo se registra al jugador, para que Update inicie el combate cuando acabe el enfriamiento.
            if (other.CompareTag("Player"))
            {
                jugadorEnRango = true;
                _jugadorGOEnRango = other.gameObject;
            }
            return;
        }

        if (other.CompareTag("Player"))
        {
            jugadorEnRango = true;
            _jugadorGOEnRango = other.gameObject; // Guardar referencia al GO
            
            // Verificar si el SistemaDeCombate NO está en un estado que bloquee nuevos combates
            if (!SistemaDeCombate.Instancia.EstaEnCombateActivo())
            {
                if (PuedeVerAlJugador(other))
                {
                    LlamarAIniciarCombate();
                }
            }
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            jugadorEnRango = false;
            _jugadorGOEnRango = null; // Limpiar referencia
        }
    }

    public void ResetearEstadoCombate()
    {
        estaEnCombate = false;
        if (animator != null)
        {
            animator.SetBool("IsIdle", true);
            animator.ResetTrigger("Atacar");
        }
        // Resetear la vida al valor inicial
        vidaActual = vidaInicial;
    }
    
    protected virtual bool PuedeVerAlJugador(Collider jugadorCollider)
    {
        Collider miCollider = GetComponent<Collider>();
        if (miCollider == null || jugadorCollider == null) 
        {
            return false;
        }

        Vector3 origenRayo = miCollider.bounds.center;
        Vector3 direccionRayo = (jugadorCollider.bounds.center - origenRayo).normalized;

        LayerMask mascaraCombinada = capaJugador | capasObstaculos;

        RaycastHit hitInfo;
        // The ray stops at the first obstacle or player hit; any obstacle in front, or a player
        // beyond maxDistance, counts as not seen.
        if (Physics.Raycast(origenRayo, direccionRayo, out hitInfo, maxDistance, mascaraCombinada))
        {
            // Compares with the exact collider passed in, so a different collider on the player
            // does not count.
            return hitInfo.collider == jugadorCollider;
        }
        return false;
    }

    protected virtual void OnDrawGizmosSelected()
    {
        Collider miCollider = GetComponent<Collider>();
        if (miCollider == null) return;
            
        Vector3 origenRayo = miCollider.bounds.center;
        GameObject jugadorGO = GameObject.FindGameObjectWithTag("Player");
        
        if (jugadorGO == null || jugadorGO.GetComponent<Collider>() == null)
        {
            Gizmos.color = Color.gray;
            Gizmos.DrawWireSphere(origenRayo, maxDistance);
            return;
        }

        Collider jugadorCollider = jugadorGO.GetComponent<Collider>();
        Vector3 direccionRayo = (jugadorCollider.bounds.center - origenRayo);
        float distanciaParaGizmo = Mathf.Min(direccionRayo.magnitude, maxDistance);
        
        LayerMask mascaraCombinada = capaJugador | capasObstaculos;
        RaycastHit hitInfo;
        Vector3 puntoFinalGizmo;

        if (Physics.Raycast(origenRayo, direccionRayo.normalized, out hitInfo, distanciaParaGizmo, mascaraCombinada))
        {
            puntoFinalGizmo = hitInfo.point;
            // Red when the ray reaches the player, yellow when blocked or out of range; the cyan
            // sphere shows maxDistance.
            Gizmos.color = hitInfo.collider == jugadorCollider ? Color.red : Color.yellow;
        }
        else
        {
            Gizmos.color = Color.yellow;
            puntoFinalGizmo = origenRayo + direccionRayo.normalized * distanciaParaGizmo;
        }
        
        Gizmos.DrawLine(origenRayo, puntoFinalGizmo);
        Gizmos.DrawSphere(puntoFinalGizmo, 0.25f);
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(origenRayo, maxDistance);
    }
}
