using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

// El motor es estático: las pruebas no corren en paralelo.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Arranca el juego como el programa de ejemplo, con su propia carpeta de datos, y guarda lo que
/// se escribe en la consola.
/// </summary>
public abstract class Partida : IDisposable
{
    protected readonly string carpeta = Directory.CreateTempSubdirectory("partida-").FullName;
    readonly StringWriter consola = new StringWriter();
    readonly TextWriter consolaAnterior = Console.Out;

    protected Partida()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", carpeta);
        Console.SetOut(consola);
        Motor.Reiniciar();
        Arranque.Iniciar();
    }

    public void Dispose()
    {
        Console.SetOut(consolaAnterior);
        Motor.Reiniciar();
        Directory.Delete(carpeta, true);
    }

    protected string Consola => consola.ToString();
    protected string RutaSave => Path.Combine(carpeta, "save.json");

    protected static void Ordenes(params string[] lineas)
    {
        foreach (string linea in lineas) Arranque.Ejecutar(linea);
    }

    /// <summary>El objeto con ese nombre, mejor uno activo; null si no hay ninguno.</summary>
    protected static GameObject Objeto(string nombre) =>
        Motor.Objetos().Where(o => o.name == nombre).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();

    protected static T En<T>(string nombre) => Objeto(nombre).GetComponent<T>();
    protected static Vector3 PosicionJugador => Objeto("Jugador").transform.position;
    protected static Jugador Jugador => En<Jugador>("Jugador");
    protected static UsarMagia Magia => En<UsarMagia>("Jugador");
    protected static VisualElement Ui(string documento, string elemento) =>
        En<UIDocument>(documento).rootVisualElement.Q<VisualElement>(elemento);

    protected DatosDelJuego LeerSave() => JsonUtility.FromJson<DatosDelJuego>(File.ReadAllText(RutaSave));

    protected void EscribirSave(float x, params string[] magias)
    {
        var datos = new DatosDelJuego();
        datos.playerData.posX = x;
        datos.playerData.unlockedMagicTypes.AddRange(magias);
        File.WriteAllText(RutaSave, JsonUtility.ToJson(datos));
    }

    protected static void NuevaPartida() => Ordenes("click NuevaPartida", "frames 1");

    /// <summary>NvlDemo desde una partida guardada en x, con Espectro y las magias dadas.</summary>
    protected void CargarNivel(float x, params string[] magias)
    {
        EscribirSave(x, magias);
        Ordenes("click CargarPartida", "frames 1");
    }

    /// <summary>Abre el menú de magias con Tab, pasa el puntero por el botón y suelta Tab.</summary>
    protected static void Elegir(string boton) => Ordenes("down Tab", "hover " + boton, "up Tab");

    /// <summary>Espera el enfriamiento inicial y camina hacia EspectroDestruir hasta que empieza el combate.</summary>
    protected static void EntrarEnCombate() => Ordenes("frames 100", "down W", "frames 130", "up W");

    /// <summary>La última potencia de disparo que registró un arco, en %.</summary>
    protected float UltimaPotencia() =>
        float.Parse(Regex.Matches(Consola, @"potencia: ([\d.E-]+)%").Last().Groups[1].Value, CultureInfo.InvariantCulture);
}
