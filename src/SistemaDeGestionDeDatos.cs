using System.Collections.Generic;
using UnityEngine;
using static UsarMagia;
using System.Linq;
using System; // Para TryParse

// --- CLASES DE DATOS PARA GUARDAR/CARGAR ---
// Estas clases se usarán directamente con GestorDeGuardadoYCargaDeDatos

[System.Serializable]
public class DatosDelJuego
{
    /// <summary>
    /// Saved with the rest of the state; GetCurrentGameData overwrites it with the save manager's
    /// current user id.
    /// </summary>
    public string userId;
    public PlayerSaveData playerData;
    public WorldSaveData worldData;

    public DatosDelJuego()
    {
        playerData = new PlayerSaveData();
        worldData = new WorldSaveData();
        userId = "player1"; // Por defecto, o el que se asigne al crear la partida
    }
}

/// <summary>
/// Plain fields rather than Vector3 or Quaternion keep the saved form to simple floats; only the
/// yaw is kept, pitch is not restored.
/// </summary>
[System.Serializable]
public class PlayerSaveData
{
    public float posX;
    public float posY;
    public float posZ;
    public float rotY;
    /// <summary>
    /// Holds enum names as text so a load can skip names that no longer parse instead of failing
    /// the whole save.
    /// </summary>
    public List<string> unlockedMagicTypes; // Lista de los nombres de las magias desbloqueadas

    public PlayerSaveData()
    {
        posX = 0;
        posY = 0;
        posZ = 0;
        rotY = 90f; // Orientación inicial por defecto
        unlockedMagicTypes = new List<string>();
        // A new save always starts with Espectro unlocked; a load replaces this list with the
        // saved one.
        unlockedMagicTypes.Add(TipoDeMagia.Espectro.ToString()); // Magia inicial por defecto
    }
}

[System.Serializable]
public class WorldSaveData
{
    // Aquí se guardarán los IDs de los objetos que fueron destruidos
    public List<string> destroyedObjectIDs;

    public WorldSaveData()
    {
        destroyedObjectIDs = new List<string>();
    }
}
// --- FIN DE LAS CLASES DE DATOS ---


public class SistemaDeGestionDeDatos : MonoBehaviour
{
    public static SistemaDeGestionDeDatos Instance { get; private set; }

    [Header("Referencias de Scripts")]
    public Jugador jugadorScript;
    public UsarMagia usarMagiaScript;

    /// <summary>
    /// IDs of world objects destroyed so far; a set so registering the same ID twice is a no-op.
    /// </summary>
    private HashSet<string> destroyedObjectsInSession = new HashSet<string>();

    /// <summary>
    /// Keeps the first instance; any later copy destroys its whole GameObject, not just this
    /// component.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs after every Awake, so the save manager's load flag is already set when the scene
    /// starts.
    /// </summary>
    void Start()
    {
        if (jugadorScript == null)
        {
            jugadorScript = GameObject.FindGameObjectWithTag("Player")?.GetComponent<Jugador>();
        }
        if (usarMagiaScript == null)
        {
            usarMagiaScript = GameObject.FindGameObjectWithTag("Player")?.GetComponent<UsarMagia>();
        }

        if (jugadorScript == null)
        {
            Debug.LogError("[GameManager] Jugador script no encontrado!");
        }
        if (usarMagiaScript == null)
        {
            Debug.LogError("[GameManager] UsarMagia script no encontrado!");
        }

        // Si GestorDeGuardadoYCargaDeDatos indica que hay datos para cargar, los aplicamos.
        if (GestorDeGuardadoYCargaDeDatos.Instance != null && GestorDeGuardadoYCargaDeDatos.Instance.cargandoDatos)
        {
            Debug.Log("[GameManager] Cargando partida guardada al iniciar la escena...");
            // Applied data comes from the save manager, and its flag is cleared right after so a
            // later Start in the same session starts fresh.
            ApplyLoadedGameData(GestorDeGuardadoYCargaDeDatos.Instance.datosCargados);
            // Limpiamos la bandera una vez que los datos han sido aplicados
            GestorDeGuardadoYCargaDeDatos.Instance.LimpiarCargadoDeDatos();
        }
        else
        {
            Debug.Log("[GameManager] Iniciando nueva partida (o no se encontraron datos de carga).");
            InitializeNewGame();
        }
    }

    void InitializeNewGame()
    {
        // Lógica para inicializar una nueva partida cuando no se cargan datos
        destroyedObjectsInSession.Clear();
    }

    // Método para recopilar TODOS los datos ACTUALES del juego
    public DatosDelJuego GetCurrentGameData()
    {
        DatosDelJuego currentData = new DatosDelJuego();
        // Throws if the save manager is missing; GuardarPartida checks for it before calling here.
        currentData.userId = GestorDeGuardadoYCargaDeDatos.Instance.userId; // Toma el userId actual del Gestor

        // Guardar datos del jugador
        if (jugadorScript != null && usarMagiaScript != null)
        {
            currentData.playerData.posX = jugadorScript.transform.position.x;
            currentData.playerData.posY = jugadorScript.transform.position.y;
            currentData.playerData.posZ = jugadorScript.transform.position.z;
            // Euler y is in the 0..360 range, e.g. a facing of -90 is stored as 270.
            currentData.playerData.rotY = jugadorScript.transform.rotation.eulerAngles.y;
            currentData.playerData.unlockedMagicTypes = usarMagiaScript.ObtenerMagiasDesbloqueadas().Select(magic => magic.ToString()).ToList();
            Debug.Log($"[GameManager] Recopilando datos del jugador: Posición {jugadorScript.transform.position}, Magias: {currentData.playerData.unlockedMagicTypes.Count}");
        }

        // Guardar datos del mundo (objetos destruidos)
        currentData.worldData.destroyedObjectIDs = new List<string>(destroyedObjectsInSession);
        Debug.Log($"[GameManager] Recopilando objetos destruidos: {currentData.worldData.destroyedObjectIDs.Count} objetos.");

        return currentData;
    }

    // --- MÉTODO PARA APLICAR DATOS CARGADOS ---
    public void ApplyLoadedGameData(DatosDelJuego loadedData)
    {
        if (loadedData == null)
        {
            Debug.LogWarning("[GameManager] Datos de carga nulos, no se aplicará nada.");
            return;
        }

        // 1. Aplicar datos del jugador
        if (jugadorScript != null && usarMagiaScript != null)
        {
            // Movement and look are stopped while the transform is overwritten so Update does not
            // act on a half-applied state.
            jugadorScript.PuedeMoverse = false;
            jugadorScript.PuedeMirar = false;

            CharacterController cc = jugadorScript.GetComponent<CharacterController>();
            bool wasControllerEnabled = false;
            if (cc != null)
            {
                wasControllerEnabled = cc.enabled;
                // A live CharacterController would override a direct transform.position write, so
                // it is turned off for the teleport and later restored to its prior state.
                cc.enabled = false;
                Debug.Log("[GameManager] CharacterController deshabilitado temporalmente para carga.");
            }

            // *** APLICAR POSICIÓN Y ROTACIÓN ***
            jugadorScript.transform.position = new Vector3(
                loadedData.playerData.posX,
                loadedData.playerData.posY,
                loadedData.playerData.posZ
            );
            Debug.Log($"[GameManager] Posición del jugador establecida a: {jugadorScript.transform.position}");

            jugadorScript.transform.rotation = Quaternion.Euler(0, loadedData.playerData.rotY, 0);
            Debug.Log($"[GameManager] Rotación Y de jugador aplicada: {loadedData.playerData.rotY}");

            if (cc != null)
            {
                cc.enabled = wasControllerEnabled;
                Debug.Log("[GameManager] CharacterController re-habilitado.");
            }

            jugadorScript.PuedeMoverse = true;
            jugadorScript.PuedeMirar = true;

            // Aplicar datos de magia
            List<TipoDeMagia> parsedMagias = new List<TipoDeMagia>();
            // Names that no longer match a TipoDeMagia are logged and dropped; the rest still
            // load.
            foreach (string magiaString in loadedData.playerData.unlockedMagicTypes)
            {
                if (Enum.TryParse<TipoDeMagia>(magiaString, out TipoDeMagia magia))
                {
                    parsedMagias.Add(magia);
                }
                else
                {
                    Debug.LogWarning($"[GameManager] No se pudo parsear la magia '{magiaString}' al cargar.");
                }
            }
            usarMagiaScript.CargarMagiasDesbloqueadas(parsedMagias);
            Debug.Log($"[GameManager] Datos del jugador aplicados. Posición: {jugadorScript.transform.position}. Magias desbloqueadas: {parsedMagias.Count}");
        }

        // 2. Aplicar objetos destruidos (Si tienes un sistema de mundo persistente)
        destroyedObjectsInSession.Clear(); // Limpiar antes de aplicar para evitar duplicados si se recarga
        foreach (string objId in loadedData.worldData.destroyedObjectIDs)
        {
            // Registrar este objeto como destruido en tu lista persistente
            RegisterDestroyedObject(objId);
        }
        Debug.Log($"[GameManager] {loadedData.worldData.destroyedObjectIDs.Count} objetos cargados como destruidos.");
    }

    // Método para solicitar un guardado de toda la partida
    public void GuardarPartida() // Este es el método que el botón UI llama directamente
    {
        if (GestorDeGuardadoYCargaDeDatos.Instance != null)
        {
            // Recopila el estado actual de todo el juego
            DatosDelJuego currentData = GetCurrentGameData();

            // Envía los datos recopilados al Gestor de Guardado/Carga para que los guarde
            GestorDeGuardadoYCargaDeDatos.Instance.GuardarPartida(currentData);
            Debug.Log("[GameManager] Partida guardada localmente desde SistemaDeGestionDeDatos.");
        }
        else
        {
            Debug.LogError("[GameManager] GestorDeGuardadoYCargaDeDatos.Instance es nulo. No se pudo guardar el juego.");
        }
    }


    // --- Métodos para Registrar Eventos y Decisiones ---

    public void RegisterDestroyedObject(string objectID)
    {
        if (!destroyedObjectsInSession.Contains(objectID))
        {
            destroyedObjectsInSession.Add(objectID);
            Debug.Log($"[GameManager] Objeto registrado como destruido: {objectID}");

            // Opcional: Destruir el objeto si se está cargando y ya existe en la escena actual
            GameObject existingObj = GameObject.Find(objectID); // Esto asume que los IDs son los nombres únicos de los GameObjects
            if (existingObj != null)
            {
                Destroy(existingObj);
                Debug.Log($"[GameManager] Destruyendo objeto '{objectID}' al cargar partida.");
            }
        }
    }
}
