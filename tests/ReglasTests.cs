/*
 * Checks the game's rules and error paths through the Partida base, which restarts the engine for
 * each test in a fresh data folder and captures the console. Tests set up state by writing
 * save.json and act through text commands such as click, hover, down, up, look and frames. They
 * then assert on scene objects, on the save read back from disk and on the console text.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UsarMagia;

/// <summary>Las reglas y los caminos de error en los que se apoyan los trabajos.</summary>
public class ReglasTests : Partida
{
    [Fact]
    public void ConUnSaveNuevaPartidaPideConfirmacionAntesDeSobrescribirlo()
    {
        // Because a save exists, NuevaPartida asks before going on; posX 50 marks the old file.
        EscribirSave(50);

        Ordenes("click NuevaPartida");
        Assert.True(Objeto("PanelConfirmacion").activeSelf);
        Ordenes("click CancelarNuevaPartida");
        Assert.False(Objeto("PanelConfirmacion").activeSelf);
        Assert.Equal(50f, LeerSave().playerData.posX);

        // Confirming writes a new save, so posX drops from 50 to 0, and one frame loads the
        // player.
        Ordenes("click NuevaPartida", "click ConfirmarNuevaPartida", "frames 1");
        Assert.Equal(0f, LeerSave().playerData.posX);
        Assert.NotNull(Objeto("Jugador"));
    }

    [Fact]
    public void SinSaveCargarPartidaNoSePuedePulsar()
    {
        // The fresh folder has no save.json, so the click presses nothing and no level loads.
        Ordenes("click CargarPartida", "frames 1");

        Assert.Contains("No se pulsó nada: CargarPartida", Consola);
        Assert.Null(Objeto("Jugador"));
    }

    [Fact]
    public void AlCargarSeSaltanLasMagiasDesconocidasYLosDestruidosSeVuelvenAGuardar()
    {
        var datos = new DatosDelJuego();
        datos.playerData.unlockedMagicTypes.AddRange(new[] { "Volar", "Levitar" });
        datos.worldData.destroyedObjectIDs.Add("EspectroLevitar");
        System.IO.File.WriteAllText(RutaSave, JsonUtility.ToJson(datos));

        // Saving from the pause menu rewrites save.json from the game's state, so the asserts read
        // what loading kept rather than the hand-written file.
        Ordenes("click CargarPartida", "frames 1", "press Escape", "click guardar_btn");

        Assert.Contains("[Aviso] [GameManager] No se pudo parsear la magia 'Volar' al cargar.", Consola);
        // Volar is dropped, and Espectro appears even though the file lacked it; sorting makes the
        // order irrelevant.
        Assert.Equal(new[] { "Espectro", "Levitar" }, LeerSave().playerData.unlockedMagicTypes.OrderBy(m => m));
        Assert.Equal(new[] { "EspectroLevitar" }, LeerSave().worldData.destroyedObjectIDs);
    }

    [Fact]
    public void MenuDeMagias_BloqueadasNoSeEligenYClicYCentroLoCierran()
    {
        NuevaPartida();

        // Pasar de un botón libre a uno bloqueado deja la selección vacía
        Ordenes("down Tab", "hover magia-arriba-btn", "hover magia-derecha-btn", "up Tab");
        // The last hovered button decides, and a locked one clears the choice made on the free
        // one.
        Assert.Equal(TipoDeMagia.Ninguna, Magia.MagiaSeleccionada);
        // Clicking a locked button neither selects a magic nor closes the menu.
        Ordenes("down Tab", "click magia-derecha-btn");
        Assert.True(En<ControladorMenuMagias>("MenuMagias").EstaMenuAbierto);

        Ordenes("click magia-arriba-btn");
        Assert.Equal(TipoDeMagia.Espectro, Magia.MagiaSeleccionada);
        Assert.False(En<ControladorMenuMagias>("MenuMagias").EstaMenuAbierto);

        Ordenes("up Tab", "down Tab", "click magia-centro-btn");
        Assert.False(En<ControladorMenuMagias>("MenuMagias").EstaMenuAbierto);
    }

    [Fact]
    public void ConElMenuDeMagiasAbiertoElJugadorNoAnda()
    {
        NuevaPartida();

        Ordenes("down Tab", "down W", "frames 20");

        Assert.Equal(0f, PosicionJugador.x);
    }

    [Fact]
    public void Combate_NoEmpiezaDuranteElEnfriamientoNiSinVerAlJugador()
    {
        // Ninety frames still fall within the initial cooldown, so combat has not started yet.
        CargarNivel(12);
        Ordenes("frames 90");
        Assert.False(Jugador.EnCombate);
        // El jugador que sigue en el trigger entra en combate al acabar el enfriamiento
        Ordenes("frames 20");
        Assert.True(Jugador.EnCombate);

        // Deleting the save lets NuevaPartida skip the confirmation panel in the restarted
        // session.
        System.IO.File.Delete(RutaSave);
        Motor.Reiniciar();
        Arranque.Iniciar();
        NuevaPartida();
        // A thin box at x 14 blocks the enemy's view of the approaching player.
        var obstaculo = new GameObject("Obstaculo");
        obstaculo.transform.position = new Vector3(14, 1, 0);
        obstaculo.AddComponent<BoxCollider>().size = new Vector3(0.4f, 3, 3);
        // This walk is shorter than the one in EntrarEnCombate; the range shows the player stopped
        // short of the box.
        Ordenes("frames 100", "down W", "frames 115", "up W", "frames 100");
        Assert.InRange(PosicionJugador.x, 11f, 13.5f);
        Assert.False(Jugador.EnCombate);

        // Sin el obstáculo, el enemigo ve al jugador que sigue en su trigger
        Object.Destroy(obstaculo);
        Ordenes("frames 2");
        Assert.True(Jugador.EnCombate);
    }

    [Fact]
    public void Combate_UnSegundoEnemigoNoSustituyeAlActivoNiLoTermina()
    {
        NuevaPartida();
        EntrarEnCombate();

        // A second enemy asks to start combat while one is already active, and damaging it does
        // not unlock Levitar.
        SistemaDeCombate.Instancia.IniciarCombate(Objeto("EspectroLevitar"));
        En<EnemigoGenerico>("EspectroLevitar").RecibirDanio(100);
        Assert.Contains("Ya hay un combate activo", Consola);
        Assert.False(Magia.EstaDesbloqueada(TipoDeMagia.Levitar));
        Assert.True(Jugador.EnCombate);

        // The attack trigger comes from EspectroDestruir, so it is still the active enemy.
        SistemaDeCombate.Instancia.CambiarTurno();
        Assert.Contains("EspectroDestruir activó el trigger 'Atacar'", Consola);
    }

    [Fact]
    public void Combate_CambiarTurnoSinEnemigoTerminaElCombate()
    {
        NuevaPartida();
        EntrarEnCombate();

        // One frame lets Destroy finish before CambiarTurno looks for the enemy.
        Object.Destroy(Objeto("EspectroDestruir"));
        Ordenes("frames 1");
        SistemaDeCombate.Instancia.CambiarTurno();

        Assert.False(Jugador.EnCombate);
        Assert.True(Jugador.PuedeMoverse);
        Assert.Equal(SistemaDeCombate.EstadoTurnos.EnEnfriamiento, SistemaDeCombate.Instancia.turno);
    }

    [Fact]
    public void Combate_SinEnemigoBajoLaMiraElClicNoGastaElTurno()
    {
        NuevaPartida();
        Elegir("magia-arriba-btn");
        EntrarEnCombate();

        // Looking away leaves no enemy under the sight, as in T12; 200 frames would be enough for
        // a spent turn to pass.
        Ordenes("look 10 0 3", "press Mouse0", "frames 200");

        Assert.DoesNotContain("Lanzando magia", Consola);
        Assert.Equal(SistemaDeCombate.EstadoTurnos.TurnoJugador, SistemaDeCombate.Instancia.turno);
    }
}
