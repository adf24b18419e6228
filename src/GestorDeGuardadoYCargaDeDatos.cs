using System.IO;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton for the local JSON save in Application.persistentDataPath; it survives
/// scene loads.
/// </summary>
public class GestorDeGuardadoYCargaDeDatos : MonoBehaviour
{
    [Header("Configuración de Guardado")]
    [Tooltip("El identificador único del usuario para el guardado.")]
    public string userId = "player1";

    public static GestorDeGuardadoYCargaDeDatos Instance { get; private set; }
    public DatosDelJuego datosCargados { get; private set; } // Guardará el contenido del JSON cargado
    /// <summary>
    /// Despite the name, true means DatosCargados holds data the next scene should apply.
    /// </summary>
    public bool cargandoDatos { get; private set; } = false; // Indica si hay datos de partida listos para usarse

    public bool guardandoDatos { get; private set; } = false; // Indica si está guardando datos actualmente

    private string archivoGuardado = "save.json";
    private string rutaArchivoGuardado;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            rutaArchivoGuardado = Path.Combine(Application.persistentDataPath, archivoGuardado);
            Debug.Log("[Sistema de guardado] Ruta de guardado: " + rutaArchivoGuardado);
        }
        else
        {
            // Duplicates from reloaded scenes destroy themselves so the first instance and its
            // loaded data remain.
            Destroy(gameObject);
        }
    }

    public void CrearNuevaPartida()
    {
        DatosDelJuego datosNuevaPartida = new DatosDelJuego();
        datosNuevaPartida.userId = userId;

        // Escribir el JSON inicial al archivo
        string datosJson = JsonUtility.ToJson(datosNuevaPartida, true);
        // Unlike GuardarPartida this write has no try/catch, so an IO error propagates to the
        // caller.
        File.WriteAllText(rutaArchivoGuardado, datosJson);
        Debug.Log("[Sistema de guardado] Creado archivo para nueva partida.");

        // Limpiar y establecer los datos cargados para que el jugador los pueda encontrar al inicio de la escena
        LimpiarCargadoDeDatos();
        datosCargados = datosNuevaPartida;
        cargandoDatos = true;
    }

    public void GuardarPartida(DatosDelJuego datosAGuardar)
    {
        try
        {
            guardandoDatos = true; // Activar la bandera de guardado
            // Serializar el objeto a JSON
            string datosJson = JsonUtility.ToJson(datosAGuardar, true);

            // Escribir el JSON en el archivo
            File.WriteAllText(rutaArchivoGuardado, datosJson, Encoding.UTF8);

            Debug.Log("[Sistema de guardado] Juego guardado localmente con éxito.");
        }
        catch (Exception e)
        {
            Debug.LogError("[Sistema de guardado] Error al guardar el juego: " + e.Message);
        }
        finally
        {
            // Runs in finally so the flag is cleared even if serialization or writing throws.
            guardandoDatos = false; // Desactivar la bandera de guardado
        }
    }

    public DatosDelJuego CargarPartida()
    {
        if (ExisteSave())
        {
            try
            {
                // Leer el contenido del archivo
                string datosJson = File.ReadAllText(rutaArchivoGuardado, Encoding.UTF8);

                // Deserializar el JSON en un objeto DatosDelJuego
                datosCargados = JsonUtility.FromJson<DatosDelJuego>(datosJson);
                Debug.Log("[Sistema de guardado] Juego cargado con éxito.");
                return datosCargados;
            }
            catch (Exception e)
            {
                Debug.LogError("[Sistema de guardado] Error al cargar el juego: " + e.Message);
                return null;
            }
        }
        else
        {
            Debug.LogWarning("[Sistema de guardado] No se encontró archivo de guardado válido para cargar.");
            return null;
        }
    }

    public bool ExisteSave()
    {
        // An empty file counts as no save, so a zero-length file is never parsed.
        return File.Exists(rutaArchivoGuardado) && new FileInfo(rutaArchivoGuardado).Length > 0;
    }

    public void EstablecerSave(DatosDelJuego data)
    {
        datosCargados = data;
        // Passing null clears the loading state.
        cargandoDatos = data != null; // Si los datos existen, estamos cargando
        Debug.Log($"[Sistema de guardado] Datos de carga establecidos. ¿Cargando partida? {cargandoDatos}");
    }

    public void LimpiarCargadoDeDatos()
    {
        datosCargados = null;
        cargandoDatos = false;
        Debug.Log("[Sistema de guardado] Datos de carga limpiados.");
    }
}
