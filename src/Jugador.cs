/*
 * Drives the player each frame. Start gathers the sibling components, and each Update routes input
 * to movement, camera look, magic, the Tab magic menu and held items, gated by the PuedeMoverse,
 * PuedeMirar and EnCombate flags. In combat it reads the turn from SistemaDeCombate, aims at the
 * enemy under the crosshair, and schedules the turn change with a delayed coroutine, so only one
 * spell is cast per turn. Projectile spells fire through LanzarProyectilDesdeAnimacion after an
 * animation trigger, not directly on click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static UsarMagia;

public class Jugador : MonoBehaviour
{
    [SerializeField]
    private ControladorMenuMagias menuMagias;
    // Referencias a sistemas
    private Movimiento movimiento;
    private ControlCamaraJugador camaraJugador;
    private UsarMagia usarMagia;
    private DetectarEnemigo detectarEnemigo;
    private Interactuar interactuar;
    private EquipacionObjetos equipacionObjetos;
    private UsarArcos usarArcos;
    private UsarEspadas usarEspadas;
    [SerializeField]
    private string _id = "";
    [SerializeField]
    private bool _puedeMoverse = true;
    [SerializeField]
    private bool _puedeMirar = true;
    [SerializeField]
    private bool _enCombate = false;
    private GameObject Objetivo;
    private Coroutine cambioDeTurno; // El cambio de turno ya pedido en este turno, si lo hay
    private Animator animator;
    public bool PuedeMoverse
    {
        get { return _puedeMoverse; }
        set { _puedeMoverse = value; }
    }

    public bool PuedeMirar
    {
        get { return _puedeMirar; }
        set { _puedeMirar = value; }
    }

    public bool EnCombate
    {
        get { return _enCombate; }
        set { _enCombate = value; }
    }
    public string IdJugador
    {
        get { return _id; }
        set { _id = value; }
    }
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;

        // Inicializar sistemas
        movimiento = GetComponent<Movimiento>();
        camaraJugador = GetComponent<ControlCamaraJugador>();
        usarMagia = GetComponent<UsarMagia>();
        detectarEnemigo = GetComponent<DetectarEnemigo>();
        interactuar = GetComponent<Interactuar>();
        equipacionObjetos = GetComponent<EquipacionObjetos>();
        usarArcos = GetComponent<UsarArcos>();
        usarEspadas = GetComponent<UsarEspadas>();
        animator = GetComponent<Animator>();
        animator.SetBool("isIdle", true);

        // Picking a spell by click closes the menu and restores looking, the same as the
        // Tab-release path in ControlarMenuTab.
        menuMagias.OnMagiaSeleccionadaPorClic += (TipoDeMagia tipo) =>
        {
            usarMagia.MagiaSeleccionada = tipo;
            menuMagias.Cerrar();
            _puedeMirar = true;
        };
    }

    void Update()
    {
        animator.SetBool("enCombate", _enCombate);
        if (_puedeMoverse)
        {
            ControlarMovimiento();
        }

        if (_puedeMirar)
        {
            camaraJugador.Mirar();
        }

        ControlarMagia();
        ControlarMenuTab();
        ControlarObjetos();

        // Lógica en combate: desactivar resaltado y guardar enemigo al mirar
        if (_enCombate && SistemaDeCombate.Instancia != null && SistemaDeCombate.Instancia.turno == SistemaDeCombate.EstadoTurnos.TurnoJugador)
        {
            ControlarDeteccionDeEnemigos();
        }
        else
        {
            // Fuera del turno del jugador: actualizar el resaltado si hay un enemigo marcado
            if (detectarEnemigo.EnemigoActual != null)
            {
                // Outside the player's turn, detection still runs while an enemy is marked, so the
                // highlight clears once the crosshair leaves it. With no enemy marked, nothing new
                // gets highlighted.
                detectarEnemigo.DetectarEnemigos();
            }
        }
    }

    void ControlarMovimiento()
    {
        float entradaX = 0f;
        float entradaZ = 0f;

        // The axes stay zero while the menu is open, yet movement is still applied so gravity and
        // deceleration keep working.
        if (menuMagias == null || !menuMagias.EstaMenuAbierto)
        {
            entradaX = Input.GetAxisRaw("Horizontal");
            entradaZ = Input.GetAxisRaw("Vertical");
        }

        // Se pasa explícitamente false para solicitarSalto
        movimiento.ActualizarMovimientoYAplicar(entradaX, entradaZ, false);
    }

    void ControlarMagia()
    {
        // No control magic if tab menu is open
        if (menuMagias != null && menuMagias.EstaMenuAbierto)
            return;

        var magia = usarMagia.MagiaSeleccionada;

        if (magia == TipoDeMagia.Ninguna)
        {
            return;
        }

        if (Input.GetButtonDown("Fire1"))
        {
            if (_enCombate)
            {
                // Solo se lanza en el turno del jugador, y una vez por turno.
                if (SistemaDeCombate.Instancia.turno != SistemaDeCombate.EstadoTurnos.TurnoJugador || cambioDeTurno != null)
                    return;

                // Casting needs an enemy under the crosshair. Without one, the click does nothing
                // and no turn change starts.
                Objetivo = detectarEnemigo.EnemigoActual;
                if (Objetivo == null)
                    return;

                // Espectro and Destruir only start the animation here. The projectile leaves when
                // LanzarProyectilDesdeAnimacion is called.
                if (magia == TipoDeMagia.Espectro || magia == TipoDeMagia.Destruir)
                {
                    animator.SetTrigger("LanzarMagia");
                }

                if (magia == TipoDeMagia.DeshacerMagia)
                {
                    usarMagia.MagiaPAC(TipoDeMagia.DeshacerMagia, Objetivo);
                }

                // Storing the coroutine blocks further casts until it clears cambioDeTurno after 3
                // seconds and passes the turn.
                cambioDeTurno = StartCoroutine(CambiarDeTurnoConDelayDe(3f));
            }
            else
            {
                // Outside combat, Levitar moves the player and Destruir fires at once, with no
                // animation or target.
                if (magia == TipoDeMagia.Levitar)
                {
                    usarMagia.Desplazarse(magia, movimiento);
                }
                else if (magia == TipoDeMagia.Destruir)
                {
                    usarMagia.LanzarProyectil(magia);
                }
            }
        }
    }

    IEnumerator CambiarDeTurnoConDelayDe(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Cleared before CambiarTurno so that the next player turn can cast again.
        cambioDeTurno = null;
        SistemaDeCombate.Instancia.CambiarTurno();
    }

    public void LanzarProyectilDesdeAnimacion()
    {
        // The spell is re-read at call time. If the selection changed to a non-projectile spell
        // after the trigger, nothing fires.
        var magia = usarMagia.MagiaSeleccionada;

        if (magia == TipoDeMagia.Espectro || magia == TipoDeMagia.Destruir)
        {
            Debug.Log("Lanzando magia" + magia.ToString());
            usarMagia.LanzarProyectil(magia);
        }
    }

    void ControlarMenuTab()
    {
        if (menuMagias == null) return;

        // Mostrar menú mientras se mantiene presionado Tab
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            menuMagias.Abrir();
            _puedeMirar = false;
        }

        // Ocultar menú al soltar Tab y seleccionar opción
        if (Input.GetKeyUp(KeyCode.Tab) && menuMagias.EstaMenuAbierto)
        {
            // Releasing Tab selects whatever spell is under the pointer.
            usarMagia.MagiaSeleccionada = menuMagias.SeleccionarMagiaPorHover();
            menuMagias.Cerrar();
            _puedeMirar = true;

        }
    }

    void ControlarObjetos()
    {
        // E recoge o equipa lo que el jugador mira
        if (Input.GetKeyDown(KeyCode.E))
        {
            interactuar.CogerObjeto(camaraJugador, equipacionObjetos);
        }

        // El objeto en las manos decide qué se usa: el arco o la espada
        GameObject objeto = equipacionObjetos.objetoEquipado;
        // An inactive held object, for example after choosing Mandoble, routes no bow or sword
        // input.
        if (objeto == null || !objeto.activeSelf)
            return;

        // A bow takes priority if an object has both components.
        if (objeto.GetComponent<Arco>() != null)
        {
            usarArcos.GestionarArco();
        }
        else if (objeto.GetComponent<Espada>() != null)
        {
            usarEspadas.GestionarEspada();
        }
    }

    void ControlarDeteccionDeEnemigos()
    {
        detectarEnemigo.DetectarEnemigos();
        Objetivo = detectarEnemigo.EnemigoActual;
    }
}
