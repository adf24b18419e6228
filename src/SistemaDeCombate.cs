/*
 * Runs one turn-based fight at a time between the player and an enemy, as a scene singleton
 * reached through Instancia. IniciarCombate moves turno from FueraDeCombate to TurnoJugador, shows
 * the combat UI and freezes the player. CambiarTurno hands the turn to the enemy, whose Atacar
 * coroutine later calls FinalizarCombatePorAtaqueEnemigo, while an enemy death goes through
 * EnemigoDerrotado to FinalizarCombate. Both endings hide the UI, free the player, clear
 * _enemigoActualGO and start a cooldown that holds turno at EnEnfriamiento for delayEntreCombates
 * seconds before FueraDeCombate. Enemies read turno and EstaEnCombateActivo to decide whether they
 * may start a fight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

public class SistemaDeCombate : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; EnemigoGenerico null-checks it before every use.
    /// </summary>
    public static SistemaDeCombate Instancia;
    
    /// <summary>
    /// Public because EnemigoGenerico compares it with EnEnfriamiento to refuse new fights during
    /// the cooldown.
    /// </summary>
    public EstadoTurnos turno;
    
    /// <summary>
    /// Assigned in the Inspector; Awake caches its Jugador and UsarMagia components, and
    /// CambiarTurno passes it to the enemy as the attack target.
    /// </summary>
    public GameObject _jugadorGO;
    /// <summary>
    /// The enemy of the running fight; it stays null outside combat and is cleared by both ending
    /// paths.
    /// </summary>
    private GameObject _enemigoActualGO;
    private Jugador jugadorScript;
    private UsarMagia usarMagiaScript;

    [Header("UI Toolkit")]
    public UIDocument interfazCombate;
    private VisualElement rootElementCombate;

    /// <summary>
    /// delayEntreCombates is the length, in seconds, of every cooldown: after Awake and after each
    /// fight ends.
    /// </summary>
    [Header("Configuración de Combate")]
    [SerializeField] private float delayEntreCombates = 2f; // Delay en segundos

    public enum EstadoTurnos
    {
        TurnoJugador = 0,
        TurnoEnemigo = 1,
        FinCombate = 2,
        FueraDeCombate = 3,
        EnEnfriamiento = 4
    }

    void Awake()
    {
        if (Instancia == null)
        {
            Instancia = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Overwritten at once by the cooldown coroutine started at the end of Awake, which sets
        // EnEnfriamiento before its first wait, so no fight can start for delayEntreCombates
        // seconds after load.
        turno = EstadoTurnos.FueraDeCombate;
        
        if (interfazCombate != null)
        {
            rootElementCombate = interfazCombate.rootVisualElement;
            if (rootElementCombate != null) {
                // Hidden until IniciarCombate shows it.
                rootElementCombate.style.display = DisplayStyle.None;
            } else {
                Debug.LogError("rootVisualElement no encontrado en el UIDocument de combate.");
            }
        }
        else
        {
            Debug.LogError("No se ha asignado el UIDocument de la interfaz de combate en el Inspector.");
        }

        if (_jugadorGO != null)
        {
            jugadorScript = _jugadorGO.GetComponent<Jugador>();
            usarMagiaScript = _jugadorGO.GetComponent<UsarMagia>();
            if (jugadorScript == null)
            {
                Debug.LogError("No se encontró el script 'Jugador' en el GameObject asignado.");
            }
            if (usarMagiaScript == null)
            {
                Debug.LogError("No se encontró el script 'UsarMagia' en el GameObject asignado.");
            }
        }
        else
        {
            Debug.LogError("No se ha asignado el GameObject del jugador en el Inspector.");
        }
        // Iniciar una corutina breve para asegurar que no se inicie combate inmediatamente por colisión residual
        StartCoroutine(EsperaEnfriamientoCombate());
    }

    public bool EstaEnCombateActivo()
    {
        // FinCombate counts as active, but each ending sets it and then starts the cooldown in the
        // same call, which sets EnEnfriamiento synchronously, so it is never observed across
        // frames.
        return turno != EstadoTurnos.FueraDeCombate && turno != EstadoTurnos.EnEnfriamiento;
    }

    public void IniciarCombate(GameObject enemigoGO)
    {
        // Rejects a second enemy while TurnoJugador, TurnoEnemigo or FinCombate holds.
        if (EstaEnCombateActivo())
        {
            Debug.LogWarning("Ya hay un combate activo. No se puede iniciar otro.");
            return;
        }

        _enemigoActualGO = enemigoGO;
        if (jugadorScript != null) 
        {
            jugadorScript.EnCombate = true; 
        }
        // The player always acts first; the enemy only acts after CambiarTurno.
        turno = EstadoTurnos.TurnoJugador; 

        AlternarInterfazCombate(true);
        AlternarMovimientoJugador(false);

        Debug.Log("Combate iniciado con " + enemigoGO.name);
    }

    public void FinalizarCombate() 
    {
        Debug.Log("FinalizarCombate (victoria jugador) llamado.");

        // Asegurarse de no finalizar si no estábamos en combate o si ya estamos finalizando
        if (turno == EstadoTurnos.FueraDeCombate || turno == EstadoTurnos.EnEnfriamiento)
        {
            // Reached on a repeated or late call; it still forces UI, movement and EnCombate into
            // the out-of-combat state and restarts the cooldown, so the caller always ends with
            // combat closed.
            Debug.LogWarning("Se intentó finalizar un combate que no estaba activo o ya estaba finalizando.");
            // Asegurarse de que la UI y el jugador estén en el estado correcto
            AlternarInterfazCombate(false);
            AlternarMovimientoJugador(true);
            if (jugadorScript != null) { jugadorScript.EnCombate = false; }
             // Iniciar corutina por si acaso, aunque debería haberse iniciado antes
            StartCoroutine(EsperaEnfriamientoCombate());
            return;
        }
        
        turno = EstadoTurnos.FinCombate; 

        AlternarInterfazCombate(false);
        AlternarMovimientoJugador(true);
        if (jugadorScript != null) 
        {
            jugadorScript.EnCombate = false; 
        }
        // Unlike FinalizarCombatePorAtaqueEnemigo, this path does not reset the enemy; on the
        // death path, EnemigoGenerico.Morir destroys the enemy after deathAnimationDelay.
        _enemigoActualGO = null; 
        Debug.Log("El combate ha finalizado (enemigo derrotado).");

        // Iniciar corutina de enfriamiento
        StartCoroutine(EsperaEnfriamientoCombate());
    }

    /// <summary>
    /// Finaliza el combate tras un ataque del enemigo, asegurando que el empuje se procese antes.
    /// </summary>
    public void FinalizarCombatePorAtaqueEnemigo()
    {
        // Called by EnemigoGenerico's attack coroutine only after the push loop finishes, so
        // movement comes back after the push, not during it.
        Debug.Log("FinalizarCombatePorAtaqueEnemigo llamado.");

        if (turno == EstadoTurnos.FueraDeCombate || turno == EstadoTurnos.EnEnfriamiento)
        {
            Debug.LogWarning("Se intentó finalizar (por ataque enemigo) un combate que no estaba activo o ya estaba finalizando.");
            AlternarInterfazCombate(false);
            AlternarMovimientoJugador(true);
            if (jugadorScript != null) { jugadorScript.EnCombate = false; }
            StartCoroutine(EsperaEnfriamientoCombate());
            return;
        }
        
        turno = EstadoTurnos.FinCombate; 

        AlternarInterfazCombate(false);
        AlternarMovimientoJugador(true); // Reactivar movimiento del jugador

        if (jugadorScript != null) 
        {
            jugadorScript.EnCombate = false; 
        }

        // Resetear el estado del enemigo ANTES de limpiar la referencia en SistemaDeCombate
        if (_enemigoActualGO != null)
        {
            EnemigoGenerico scriptEnemigo = _enemigoActualGO.GetComponent<EnemigoGenerico>();
            if (scriptEnemigo != null)
            {
                // Besides clearing the enemy's combat flag, this restores its health to
                // vidaInicial. If the player is still in its trigger and visible once the cooldown
                // ends, the enemy's Update starts a new fight.
                scriptEnemigo.ResetearEstadoCombate(); // Resetea estaEnCombate del enemigo a false
            }
        }
        
        _enemigoActualGO = null; // Limpiar referencia despues de que el enemigo la usa
        Debug.Log("El combate ha finalizado (tras ataque y empuje del enemigo).");

        // Iniciar corutina de enfriamiento
        StartCoroutine(EsperaEnfriamientoCombate());
    }

    // Corutina de Enfriamiento
    private IEnumerator EsperaEnfriamientoCombate()
    {
        Debug.Log("Iniciando enfriamiento de combate...");
        // Example: with delayEntreCombates = 2, for two seconds EstaEnCombateActivo is false, yet
        // LlamarAIniciarCombate and OnTriggerEnter still refuse, because they test for
        // EnEnfriamiento.
        turno = EstadoTurnos.EnEnfriamiento;
        yield return new WaitForSeconds(delayEntreCombates);
        turno = EstadoTurnos.FueraDeCombate; // Volver a estado neutral
        Debug.Log("Enfriamiento de combate finalizado. Se puede iniciar un nuevo combate.");
    }

    void AlternarInterfazCombate(bool estado)
    {
        // Skipped when no UI was found; Awake already logged the cause.
        if (rootElementCombate == null) return;
        rootElementCombate.style.display = estado ? DisplayStyle.Flex : DisplayStyle.None;
    }

    void AlternarMovimientoJugador(bool estado)
    {
        if (jugadorScript != null)
        {
            jugadorScript.PuedeMoverse = estado;
        }
    }

    public void CambiarTurno()
    {
        // A turn state with no enemy reference means the fight cannot continue, so it is closed
        // through the victory path.
        if (_enemigoActualGO == null && (turno == EstadoTurnos.TurnoJugador || turno == EstadoTurnos.TurnoEnemigo))
        {
            Debug.LogWarning("CambiarTurno llamado pero _enemigoActualGO es null. El combate debería haber finalizado.");
            if (EstaEnCombateActivo()) 
            {
                FinalizarCombate(); 
            }
            return;
        }

        // FinCombate, FueraDeCombate and EnEnfriamiento are ignored, so stray calls during the
        // cooldown do not reopen a fight.
        if (turno != EstadoTurnos.TurnoJugador && turno != EstadoTurnos.TurnoEnemigo)
        {
            Debug.LogWarning($"CambiarTurno llamado en estado incorrecto: {turno}");
            return; 
        }

        if (turno == EstadoTurnos.TurnoJugador)
        {
            // Set before Atacar, because Atacar calls CambiarTurno back when PuedeAtacar is false;
            // that call then sees TurnoEnemigo and returns the turn to the player.
            turno = EstadoTurnos.TurnoEnemigo; 
            Debug.Log("Turno del enemigo.");
            EnemigoGenerico scriptEnemigo = _enemigoActualGO?.GetComponent<EnemigoGenerico>();
            if (scriptEnemigo != null)
            {
                // Atacar starts a coroutine that ends the whole fight through
                // FinalizarCombatePorAtaqueEnemigo instead of flipping the turn back.
                scriptEnemigo.Atacar(_jugadorGO); 
            }
            else
            {
                Debug.LogError("EnemigoActualGO es null o no tiene script EnemigoGenerico durante el turno del enemigo. Finalizando combate.");
                FinalizarCombate(); 
            }
        }
        else if (turno == EstadoTurnos.TurnoEnemigo)
        {
            // Reached when the enemy skips its attack, because PuedeAtacar was false in
            // EnemigoGenerico.Atacar.
            turno = EstadoTurnos.TurnoJugador; 
            Debug.Log("Turno del jugador.");
        }
    }

    /// <summary>
    /// Called from EnemigoGenerico.Morir with that enemy's reward magic.
    /// </summary>
    public void EnemigoDerrotado(GameObject enemigoDerrotado, UsarMagia.TipoDeMagia magiaDesbloqueadaPorEnemigo)
    {
        Debug.Log("El enemigo " + enemigoDerrotado.name + " ha sido derrotado.");
    
        // Comprueba si el enemigoDerrotado es el mismo que tenemos registrado como _enemigoActualGO
        if (_enemigoActualGO == enemigoDerrotado)
        {
            // Ninguna means the enemy grants no magic, so nothing is unlocked and no warning is
            // logged.
            if (usarMagiaScript != null && magiaDesbloqueadaPorEnemigo != UsarMagia.TipoDeMagia.Ninguna)
            {
                usarMagiaScript.DesbloquearMagia(magiaDesbloqueadaPorEnemigo);
            }
            else if (usarMagiaScript == null) {
                Debug.LogWarning("UsarMagia script no encontrado en el jugador. No se pudo desbloquear la magia.");
            }
            FinalizarCombate(); 
        }
        else
        {
            // A defeat of any other enemy only logs; the running fight and its reference stay as
            // they are.
            Debug.LogWarning("Un enemigo (" + enemigoDerrotado.name + ") fue derrotado, pero no era el enemigo activo en combate (" + (_enemigoActualGO ? _enemigoActualGO.name : "null") + "). El combate no se finalizará por esta vía.");
        }
    }
}
