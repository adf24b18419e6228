using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Hace la parte de Unity: registra las escenas, carga MenuPrincipal y avanza frames de 0,02 s
/// según las órdenes que lee de la entrada estándar, hasta que se acaban o el juego sale.
/// </summary>
public static class Arranque
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Iniciar();
        string linea;
        while (!Motor.Terminado && (linea = Console.ReadLine()) != null)
        {
            Ejecutar(linea);
        }
    }

    /// <summary>Lo primero que hace Unity: los ajustes del proyecto, las escenas y MenuPrincipal.</summary>
    public static void Iniciar()
    {
        Escenas.Registrar();
        Motor.CargarEscena("MenuPrincipal");
    }

    /// <summary>Una orden de ESCENAS.md: frames, down, up, press, look, click, hover o show.</summary>
    public static void Ejecutar(string linea)
    {
        string[] p = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0 || p[0].StartsWith("#")) return;
        switch (p[0])
        {
            case "frames":
                Frames(int.Parse(p[1]));
                break;
            case "down":
                Input.Pulsar(Enum.Parse<KeyCode>(p[1]));
                Frames(1);
                break;
            case "up":
                Input.Soltar(Enum.Parse<KeyCode>(p[1]));
                Frames(1);
                break;
            case "press":
                Ejecutar("down " + p[1]);
                Ejecutar("up " + p[1]);
                break;
            case "look":
                Input.FijarEje("Mouse X", float.Parse(p[1], CultureInfo.InvariantCulture));
                Input.FijarEje("Mouse Y", float.Parse(p[2], CultureInfo.InvariantCulture));
                Frames(int.Parse(p[3]));
                Input.FijarEje("Mouse X", 0f);
                Input.FijarEje("Mouse Y", 0f);
                break;
            case "click":
                if (Motor.Clic(p[1])) Frames(1);
                else Console.WriteLine("[Arranque] No se pulsó nada: " + p[1] + " no se ve o no está habilitado.");
                break;
            case "hover":
                if (!Motor.Hover(p[1])) Console.WriteLine("[Arranque] No hay ningún elemento " + p[1] + ".");
                Frames(1);
                break;
            case "show":
                GameObject o = Motor.Objetos().FirstOrDefault(x => x.name == p[1]);
                Console.WriteLine(o == null
                    ? "[Arranque] No hay ningún objeto " + p[1] + "."
                    : $"[Arranque] {p[1]}: posición {o.transform.position}, rotación {o.transform.localRotation.eulerAngles}, activo {o.activeInHierarchy}");
                break;
            default:
                Console.WriteLine("[Arranque] Orden desconocida: " + linea);
                break;
        }
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Motor.Terminado; i++) Motor.Frame();
    }
}
