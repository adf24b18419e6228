/*
 * Runs one end-to-end scenario per job from the game's start, using the Partida helpers for
 * commands, saves and lookups. Most tests begin with NuevaPartida or CargarNivel, which decide
 * where the player stands and which magics are unlocked. They then drive input and frames and
 * assert on transforms, UI display styles, combat state, the save on disk and console lines. The
 * last four tests call components directly instead of going through input.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UIElements;
using Xunit;
using static UsarMagia;

/// <summary>Un trabajo de JOBS.md por prueba, desde el arranque y con sus órdenes.</summary>
public class TrabajosTests : Partida
{
    [Fact]
    public void T01_NuevaPartidaSinSaveLoEscribeYCargaElNivel()
    {
        NuevaPartida();

        DatosDelJuego datos = LeerSave();
        // A fresh save places the player at the origin, facing y 90.
        Assert.Equal((0f, 0f, 0f, 90f), (datos.playerData.posX, datos.playerData.posY, datos.playerData.posZ, datos.playerData.rotY));
        Assert.Equal(new List<string> { "Espectro" }, datos.playerData.unlockedMagicTypes);
        Assert.Empty(datos.worldData.destroyedObjectIDs);
        Assert.Contains("[Escena] NvlDemo", Consola);
        Assert.Equal(90f, Objeto("Jugador").transform.rotation.eulerAngles.y, 0.01f);
    }

    [Fact]
    public void T02_CargarPartidaAplicaPosicionRotacionMagiasYDestruidos()
    {
        var datos = new DatosDelJuego();
        datos.playerData.posX = 50;
        datos.playerData.rotY = 180;
        datos.playerData.unlockedMagicTypes.Add("Levitar");
        datos.worldData.destroyedObjectIDs.Add("EspectroDestruir");
        File.WriteAllText(RutaSave, JsonUtility.ToJson(datos));

        // Each saved value must reach the scene: x 50, rotation 180, Levitar unlocked and the
        // destroyed enemy gone.
        Ordenes("click CargarPartida", "frames 1");

        Assert.Equal(50f, PosicionJugador.x, 0.01f);
        Assert.Equal(180f, Objeto("Jugador").transform.rotation.eulerAngles.y, 0.01f);
        Assert.True(Magia.EstaDesbloqueada(TipoDeMagia.Levitar));
        Assert.Null(Objeto("EspectroDestruir"));
    }

    [Fact]
    public void T03_OpcionesApaganElEfectoYLoRecuerdanAlVolverAArrancar()
    {
        Ordenes("click Opciones");
        Assert.True(Objeto("PanelOpciones").activeSelf);
        Assert.False(Objeto("PanelPrincipal").activeSelf);

        Ordenes("click EfectoPantalla", "click Volver");
        Assert.False(Efecto().isActive);
        Assert.True(Objeto("PanelPrincipal").activeSelf);

        // Restarting the engine and Arranque acts as a new launch; the effect staying off shows
        // the choice outlived the restart.
        Motor.Reiniciar();
        Arranque.Iniciar();
        Ordenes("frames 1");
        Assert.False(Efecto().isActive);
    }

    /// <summary>
    /// Expects the default pipeline to be URP, with the screen effect as the first feature of its
    /// first renderer data.
    /// </summary>
    static ScriptableRendererFeature Efecto() =>
        ((UniversalRenderPipelineAsset)GraphicsSettings.defaultRenderPipeline).rendererDataList[0].rendererFeatures[0];

    [Fact]
    public void T04_SalirTerminaElPrograma()
    {
        Ordenes("click Salir");

        Assert.True(Motor.Terminado);
    }

    [Fact]
    public void T05_ElFantasmaDelMenuSeDaLaVueltaAlSalirDeLaCamara()
    {
        Transform fantasma = Objeto("FantasmaMenu").transform;
        // After 90 frames the menu ghost is past x -8 and still has a y rotation of 0.
        Ordenes("frames 90");
        Assert.True(fantasma.position.x < -8f);
        Assert.Equal(0f, fantasma.localRotation.eulerAngles.y, 0.01f);

        // Between frames 120 and 130 it turns to 180 and its x grows, so it walks back; y stays
        // within one unit of 0.
        Ordenes("frames 30");
        float x = fantasma.position.x;
        Ordenes("frames 10");
        Assert.Equal(180f, fantasma.localRotation.eulerAngles.y, 0.01f);
        Assert.True(fantasma.position.x > x);
        Assert.InRange(fantasma.position.y, -1f, 1f);
    }

    [Fact]
    public void T06_WMueveAlJugadorYAlSoltarFrenaPocoAPoco()
    {
        NuevaPartida();

        Ordenes("down W", "frames 49");
        Assert.Equal(5f, PosicionJugador.x, 0.05f);
        // After W is released the player slides about 1.5 more units over 100 frames instead of
        // stopping dead.
        Ordenes("up W", "frames 100");
        Assert.InRange(PosicionJugador.x, 6.4f, 6.7f);

        // Lifted to y 3, the player falls back to exactly 0 within 50 frames.
        Objeto("Jugador").transform.position = new Vector3(PosicionJugador.x, 3, 0);
        Ordenes("frames 50");
        Assert.Equal(0f, PosicionJugador.y);
    }

    [Fact]
    public void T07_ElRatonGiraAlJugadorEInclinaLaCamaraHastaSusLimites()
    {
        NuevaPartida();
        Transform camara = Objeto("Main Camera").transform;

        // Starting from 90, look 1 0 10 turns the player by 40 degrees, to 130.
        Ordenes("look 1 0 10");
        Assert.Equal(130f, Objeto("Jugador").transform.rotation.eulerAngles.y, 0.01f);

        // A hundred steps overshoot in both directions, so the tilt clamps at 300, that is -60,
        // for y +1, and at 70 for y -1.
        Ordenes("look 0 1 100");
        Assert.Equal(300f, camara.localRotation.eulerAngles.x, 0.01f);
        Ordenes("look 0 -1 100");
        Assert.Equal(70f, camara.localRotation.eulerAngles.x, 0.01f);
    }

    [Fact]
    public void T08_TabAbreElMenuYSoltarloEligeLaMagiaBajoElPuntero()
    {
        NuevaPartida();

        Ordenes("down Tab");
        // With only Espectro unlocked, the top button is enabled and the right one is disabled.
        Assert.Equal(DisplayStyle.Flex, En<UIDocument>("MenuMagias").rootVisualElement.style.display);
        Assert.True(Ui("MenuMagias", "magia-arriba-btn").enabledInHierarchy);
        Assert.False(Ui("MenuMagias", "magia-derecha-btn").enabledInHierarchy);

        Ordenes("hover magia-arriba-btn", "up Tab");
        Assert.Equal(TipoDeMagia.Espectro, Magia.MagiaSeleccionada);
        Assert.Equal(DisplayStyle.None, En<UIDocument>("MenuMagias").rootVisualElement.style.display);
    }

    [Fact]
    public void T09_LevitarLanzaAlJugadorHaciaArribaYLaGravedadLoBaja()
    {
        CargarNivel(0, "Levitar");
        Elegir("magia-derecha-btn");

        // Within 10 frames the click lifts the player above y 1, and 150 more frames bring it back
        // to 0.
        Ordenes("press Mouse0", "frames 10");
        Assert.True(PosicionJugador.y > 1f);
        Ordenes("frames 150");
        Assert.Equal(0f, PosicionJugador.y);
    }

    [Fact]
    public void T10_ElProyectilDestructivoDestruyeMurosYElementosDestruibles()
    {
        // From x 20 with Destruir, the first shot reaches the wall within 100 frames; with the
        // wall gone, the second shot reaches the box.
        CargarNivel(20, "Destruir");
        Elegir("magia-abajo-btn");

        Ordenes("press Mouse0", "frames 100");
        Assert.Null(Objeto("MuroDestruible"));

        Ordenes("press Mouse0", "frames 150");
        Assert.Null(Objeto("CajaDestruible"));
        Assert.Contains("CajaDestruible detectó un trigger de MagiaDestructiva", Consola);
    }

    [Fact]
    public void T11_EntrarEnElTriggerDeUnEnemigoALaVistaEmpiezaElCombate()
    {
        NuevaPartida();

        EntrarEnCombate();

        // Entering combat gives the player the first turn, locks movement and shows the combat UI.
        Assert.Equal(SistemaDeCombate.EstadoTurnos.TurnoJugador, SistemaDeCombate.Instancia.turno);
        Assert.True(Jugador.EnCombate);
        Assert.False(Jugador.PuedeMoverse);
        Assert.Equal(DisplayStyle.Flex, En<UIDocument>("SistemaDeCombate").rootVisualElement.style.display);
        float x = PosicionJugador.x;
        Ordenes("down W", "frames 20", "up W");
        Assert.Equal(x, PosicionJugador.x);
    }

    [Fact]
    public void T12_ElEnemigoBajoLaMiraSeResaltaYDejaDeEstarloAlApartarLaVista()
    {
        NuevaPartida();
        EntrarEnCombate();
        // The enemy under the sight is highlighted with a property block, which is removed once
        // the view turns away.
        Assert.True(En<SkinnedMeshRenderer>("EspectroDestruir").HasPropertyBlock());

        Ordenes("look 10 0 3");

        Assert.False(En<SkinnedMeshRenderer>("EspectroDestruir").HasPropertyBlock());
    }

    [Fact]
    public void T13_LanzarEspectroEnCombateMataAlEnemigoYDesbloqueaSuMagia()
    {
        NuevaPartida();
        Elegir("magia-arriba-btn");
        EntrarEnCombate();

        // The Espectro cast ends the combat: the enemy is gone, its ID is in the current game
        // data, Destruir is unlocked and its button is enabled.
        Ordenes("press Mouse0", "frames 100");

        Assert.Contains("Lanzando magiaEspectro", Consola);
        Assert.Null(Objeto("EspectroDestruir"));
        Assert.Contains("EspectroDestruir", SistemaDeGestionDeDatos.Instance.GetCurrentGameData().worldData.destroyedObjectIDs);
        Assert.True(Magia.EstaDesbloqueada(TipoDeMagia.Destruir));
        Assert.True(Ui("MenuMagias", "magia-abajo-btn").enabledInHierarchy);
        Assert.False(Jugador.EnCombate);
    }

    [Fact]
    public void T14_ElEnemigoVivoAtacaEmpujaTerminaElCombateYRecuperaSuVida()
    {
        // Levitar is selected so that a click spends the turn, and the 50 damage dealt beforehand
        // leaves the enemy alive.
        CargarNivel(5, "Levitar");
        Elegir("magia-derecha-btn");
        EntrarEnCombate();
        En<EnemigoGenerico>("EspectroDestruir").RecibirDanio(50);

        // Un segundo clic en el mismo turno no pide otro cambio de turno
        Ordenes("press Mouse0", "frames 25", "press Mouse0", "frames 150");
        // 175 frames after the first click, the turn belongs to the enemy.
        Assert.Equal(SistemaDeCombate.EstadoTurnos.TurnoEnemigo, SistemaDeCombate.Instancia.turno);
        // Ni un clic en el turno del enemigo
        Ordenes("press Mouse0", "frames 35");

        // 10,5 menos el empuje de 10, más lo que aún frena del paso que traía al entrar
        Assert.InRange(PosicionJugador.x, 0f, 2.1f);
        Assert.False(Jugador.EnCombate);
        Assert.Equal(SistemaDeCombate.EstadoTurnos.EnEnfriamiento, SistemaDeCombate.Instancia.turno);
        // If the earlier 50 damage still counted, these 60 would bring the total to 110; the enemy
        // surviving 130 frames is the health recovery the test name refers to.
        En<EnemigoGenerico>("EspectroDestruir").RecibirDanio(60);
        Ordenes("frames 130");
        Assert.NotNull(Objeto("EspectroDestruir"));
        // No turn change was requested in the wrong state, so the out-of-turn clicks were ignored.
        Assert.DoesNotContain("CambiarTurno llamado en estado incorrecto", Consola);
    }

    [Fact]
    public void T15_DeshacerMagiaImpideAtacarYElTurnoVuelveAlJugador()
    {
        CargarNivel(5, "DeshacerMagia");
        Elegir("magia-izquierda-btn");
        EntrarEnCombate();
        float x = PosicionJugador.x;

        Ordenes("press Mouse0");
        // The cast attaches MagiaDeshacerMagia as a child of the enemy in combat and stops it from
        // attacking.
        Assert.Equal("EspectroDestruir", Objeto("MagiaDeshacerMagia").transform.parent.gameObject.name);
        Assert.False(En<EnemigoGenerico>("EspectroDestruir").PuedeAtacar);

        // After 200 frames the turn is back with the player, who is still in combat and was not
        // pushed from x.
        Ordenes("frames 200");
        Assert.Equal(SistemaDeCombate.EstadoTurnos.TurnoJugador, SistemaDeCombate.Instancia.turno);
        Assert.True(Jugador.EnCombate);
        Assert.Equal(x, PosicionJugador.x);

        // Sin objetivo solo avisa
        Magia.MagiaPAC(TipoDeMagia.DeshacerMagia, null);
        Assert.Contains("[Aviso] Prefab de DeshacerMagia o objetivo no asignado.", Consola);
    }

    [Fact]
    public void T16_EscapePausaGuardarEscribeElSaveYSalirVuelveAlMenu()
    {
        NuevaPartida();

        // Escape sets timeScale to 0 and shows the pause menu, so W then moves nothing.
        Ordenes("press Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(DisplayStyle.Flex, En<UIDocument>("MenuPausa").rootVisualElement.style.display);
        Ordenes("down W", "frames 20", "up W");
        Assert.Equal(0f, PosicionJugador.x);
        Ordenes("press Escape");
        Assert.Equal(1f, Time.timeScale);

        // Walk, wait 200 frames to stop, turn 20 degrees to 110 and save from the pause menu; the
        // file must match the live position and rotation, and time runs again after saving.
        Ordenes("down W", "frames 20", "up W", "frames 200", "look 1 0 5", "press Escape", "click guardar_btn");
        DatosDelJuego datos = LeerSave();
        Assert.Equal(PosicionJugador.x, datos.playerData.posX, 0.001f);
        Assert.Equal(110f, datos.playerData.rotY, 0.01f);
        Assert.Equal(1f, Time.timeScale);

        Ordenes("press Escape", "click salir_btn", "frames 1");
        Assert.NotNull(Objeto("PanelPrincipal"));
        // Back at the main menu exactly one save manager exists, so returning to the menu does not
        // duplicate it.
        Assert.Single(Motor.Objetos(), o => o.name == "GestorDeGuardadoYCargaDeDatos");
    }

    [Fact]
    public void T17_LlegarAlFinDeLaDemoCargaLaEscenaFinal()
    {
        CargarNivel(95);

        // From x 95, a 100-frame walk reaches the end of the demo, which unloads the player and
        // loads EscenaFinal.
        Ordenes("down W", "frames 100");

        Assert.Contains("[Escena] EscenaFinal", Consola);
        Assert.Null(Objeto("Jugador"));
    }

    [Fact]
    public void T18_EConElArcoALaVistaLoEquipa()
    {
        NuevaPartida();

        // The bow is in view at the start, so E equips it and sets the player as its user.
        Ordenes("press E");
        GameObject enMano = En<EquipacionObjetos>("Jugador").objetoEquipado;
        Assert.True(enMano.activeInHierarchy);
        Assert.Same(Jugador, enMano.GetComponent<Arco>().Usuario);

        Ordenes("look 9 0 5", "press E");
        Assert.Contains("No hay nada con lo que interactuar", Consola);
    }

    [Fact]
    public void T19_ConElArcoMouse1CargaYMouse0DisparaUnaFlecha()
    {
        NuevaPartida();
        Ordenes("press E");

        // Ten frames of Mouse1 give a partial charge; Mouse0 then fires one active Flecha from
        // PuntoDisparo at a power between 1 and 99 percent.
        Ordenes("down Mouse1", "frames 10", "press Mouse0");

        GameObject flecha = Motor.Objetos().Single(o => o.name == "Flecha" && o.activeInHierarchy);
        Assert.Equal(Objeto("PuntoDisparo").transform.position.x, flecha.transform.position.x, 0.001f);
        Assert.InRange(UltimaPotencia(), 1f, 99f);
        // Releasing Mouse1 after the shot still logs a cancel, as the last console line.
        Ordenes("up Mouse1");
        Assert.EndsWith("Carga del arco cancelada." + System.Environment.NewLine, Consola);
    }

    [Fact]
    public void T20_LaEspadaAtacaConMouse0YDaniaAlEnemigoQueToca()
    {
        NuevaPartida();
        // Turning left lets E pick up EspadaLarga, and turning back by the same amount restores
        // the view.
        Ordenes("look -4.5 0 5", "press E", "look 4.5 0 5");
        Assert.Equal("EspadaLarga", En<EquipacionObjetos>("Jugador").objetoEquipado.name);

        Ordenes("press Mouse0");
        Assert.Contains("Atacando con la espada...", Consola);
        // Walking into combat with the sword equipped lands 10 damage on the enemy.
        EntrarEnCombate();
        Assert.Contains("EspectroDestruir ha recibido 10 de danio.", Consola);
    }

    [Fact]
    public void T21_ElInventarioGuardaHastaSuCapacidad()
    {
        NuevaPartida();
        var inventario = En<Inventario>("Jugador");
        inventario.capacidadMaxima = 1;

        inventario.AgregarAlInventario(Objeto("MuroDestruible"));
        inventario.AgregarAlInventario(Objeto("CajaDestruible"));
        inventario.AbrirInventario();
        inventario.EliminarDelInventario(Objeto("MuroDestruible"));
        inventario.EliminarDelInventario(Objeto("MuroDestruible"));

        // The expected text is the box being refused, a list holding the wall, the wall removed,
        // then the second removal not found; dropping \r makes the match work with any newline
        // style.
        Assert.Contains("No hay espacio en el inventario.\nInventario:\nMuroDestruible\nObjeto MuroDestruible eliminado del inventario.\nEl objeto no está en el inventario.",
            Consola.Replace("\r", ""));
    }

    [Fact]
    public void T22_ElGestorCreaGuardaYCargaElSave()
    {
        var gestor = GestorDeGuardadoYCargaDeDatos.Instance;
        // The fresh folder has no save, and an empty file does not count as one either.
        Assert.False(gestor.ExisteSave());
        File.WriteAllText(RutaSave, "");
        Assert.False(gestor.ExisteSave());

        gestor.CrearNuevaPartida();
        Assert.True(gestor.ExisteSave() && gestor.cargandoDatos);

        var datos = new DatosDelJuego();
        datos.playerData.posX = 7;
        gestor.GuardarPartida(datos);
        Assert.Equal(7f, gestor.CargarPartida().playerData.posX);

        // EstablecerSave sets cargandoDatos according to whether the data is null, and
        // LimpiarCargadoDeDatos drops the loaded data.
        gestor.EstablecerSave(null);
        Assert.False(gestor.cargandoDatos);
        gestor.EstablecerSave(datos);
        Assert.True(gestor.cargandoDatos);
        gestor.LimpiarCargadoDeDatos();
        Assert.Null(gestor.datosCargados);

        // Malformed JSON makes CargarPartida return null rather than throw.
        File.WriteAllText(RutaSave, "{ roto");
        Assert.Null(gestor.CargarPartida());
    }

    [Fact]
    public void T23_UsarMagiaDesbloqueaCargaYReinicia()
    {
        NuevaPartida();

        // Unlocking Ninguna is ignored, while Levitar joins Espectro.
        Magia.DesbloquearMagia(TipoDeMagia.Ninguna);
        Magia.DesbloquearMagia(TipoDeMagia.Levitar);
        Assert.Equal(new[] { TipoDeMagia.Espectro, TipoDeMagia.Levitar }, Magia.ObtenerMagiasDesbloqueadas().OrderBy(m => m));

        // Loading a list replaces the whole set, so Espectro drops out; resetting then leaves only
        // Espectro.
        Magia.CargarMagiasDesbloqueadas(new List<TipoDeMagia> { TipoDeMagia.Destruir });
        Assert.Equal(new[] { TipoDeMagia.Destruir }, Magia.ObtenerMagiasDesbloqueadas());

        Magia.ReiniciarMagias();
        Assert.Equal(new[] { TipoDeMagia.Espectro }, Magia.ObtenerMagiasDesbloqueadas());
    }

    [Fact]
    public void T24_ArcosPorLlamada()
    {
        Ordenes("frames 1");
        // Bows built outside a scene have no user, so starting a charge logs an error.
        var corto = new GameObject("Corto").AddComponent<ArcoCorto>();
        var largo = new GameObject("Largo").AddComponent<ArcoLargo>();
        corto.IniciarCarga();
        Assert.Contains("[Error] No se puede cargar el arco sin un usuario asignado.", Consola);

        var flecha = new GameObject("Flecha");
        foreach (Arco arco in new Arco[] { corto, largo })
        {
            // Fijar sets the named field on each bow, giving both the same arrow prefab and each
            // its own transform as firing point.
            Escenas.Fijar(arco, "flechaPrefab", flecha);
            Escenas.Fijar(arco, "puntoDisparo", arco.transform);
        }
        // Calls CargarArco once per simulated frame, fires, and returns the power parsed from the
        // last console report.
        float Disparo(Arco arco, int frames)
        {
            for (int i = 0; i < frames; i++) arco.CargarArco();
            arco.DispararArco();
            return UltimaPotencia();
        }
        // After 50 calls the short bow reaches 60 and the long bow 40; after 100 calls they reach
        // 100 and 80.
        Assert.Equal(60f, Disparo(corto, 50), 0.01f);
        Assert.Equal(40f, Disparo(largo, 50), 0.01f);
        Assert.Equal(100f, Disparo(corto, 100), 0.01f);
        Assert.Equal(80f, Disparo(largo, 100), 0.01f);

        // First a shot with no prefab, then a shot with the prefab restored but no charge; each
        // must be refused.
        Escenas.Fijar(corto, "flechaPrefab", null);
        corto.CargarArco();
        corto.DispararArco();
        Escenas.Fijar(corto, "flechaPrefab", flecha);
        corto.DispararArco();
        // Splitting on the message gives one more piece than it has occurrences, so 2 means
        // exactly two refusals.
        Assert.Equal(2, Consola.Split("No se puede disparar el Arco Corto").Length - 1);
    }
}
