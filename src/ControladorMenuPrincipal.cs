/*
 * Runs the main menu built from UGUI buttons and three panels. Start wires each button to its
 * handler, shows only the main panel and enables the load button only when the save manager
 * reports an existing save. A new game starts at once when there is no save; otherwise it opens a
 * confirmation panel, and confirming creates a new game before loading the game scene. Loading
 * reads the save, gives it back to the manager and then loads the same scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ControladorMenuPrincipal : MonoBehaviour
{
    public Button nuevaPartidaButton;
    public Button cargarPartidaButton;
    public Button opcionesButton;
    public Button salirButton;
    public Button botonConfirmarNuevaPartida;
    public Button botonCancelarNuevaPartida;
    public GameObject panelPrincipalMenu;
    public GameObject panelOpciones;
    public GameObject panelConfirmacion;
    /// <summary>
    /// Every path into the game uses this scene name: new game, confirmed new game and load.
    /// </summary>
    public string gameSceneName = "NvlDemo";

    void Start()
    {
        nuevaPartidaButton.onClick.AddListener(NuevaPartida);
        cargarPartidaButton.onClick.AddListener(CargarPartida);
        opcionesButton.onClick.AddListener(Opciones);
        salirButton.onClick.AddListener(Salir);
        botonConfirmarNuevaPartida.onClick.AddListener(ConfirmarNuevaPartida);
        botonCancelarNuevaPartida.onClick.AddListener(CancelarNuevaPartida);

        panelPrincipalMenu.SetActive(true);
        panelOpciones.SetActive(false);
        panelConfirmacion.SetActive(false);

        // This is called only once, from Start, so the load button reflects the save state when
        // the menu starts.
        UpdateLoadButtonState();
    }

    void UpdateLoadButtonState()
    {
        if (GestorDeGuardadoYCargaDeDatos.Instance != null)
        {
            cargarPartidaButton.interactable = GestorDeGuardadoYCargaDeDatos.Instance.ExisteSave();
        }
        else
        {
            Debug.LogError("GestorDeGuardadoYCargaDeDatos.Instance es nulo. ¿Está configurado correctamente como DontDestroyOnLoad?");
            cargarPartidaButton.interactable = false; // Deshabilitar si no hay GameManager central
        }
    }

    public void NuevaPartida()
    {
        // With no manager, the click does nothing and logs nothing.
        if (GestorDeGuardadoYCargaDeDatos.Instance == null)
        {
            return;
        }

        // An existing save is never replaced here directly; the confirmation panel's buttons
        // decide.
        if (GestorDeGuardadoYCargaDeDatos.Instance.ExisteSave())
        {
            panelConfirmacion.SetActive(true);
        }
        else
        {
            // 1) Creamos y guardamos el save “limpio” en disco
            GestorDeGuardadoYCargaDeDatos.Instance.CrearNuevaPartida();

            Debug.Log("[Menú principal] Iniciando Nueva Partida...");

            // 2) Ahora cargamos la escena
            SceneManager.LoadScene(gameSceneName);
        }
    }

    public void CargarPartida()
    {
        if (GestorDeGuardadoYCargaDeDatos.Instance != null && GestorDeGuardadoYCargaDeDatos.Instance.ExisteSave())
        {
            // 1) Cargar los datos desde el archivo
            DatosDelJuego loadedData = GestorDeGuardadoYCargaDeDatos.Instance.CargarPartida();
            // A null result leaves the player on the menu with only an error logged.
            if (loadedData != null)
            {

                // 2) Reinicia los datos globales en memoria
                if (GestorDeGuardadoYCargaDeDatos.Instance != null)
                {
                    // The data is stored in the manager before LoadScene, since this menu
                    // component is destroyed by a single-mode scene load.
                    GestorDeGuardadoYCargaDeDatos.Instance.EstablecerSave(loadedData);

                    Debug.Log("[Menú principal] Partida cargada, preparando para cargar escena de juego.");
                    // 3) Cargar la escena.
                    SceneManager.LoadScene(gameSceneName);
                }
                else
                {
                    Debug.LogError("[Menú principal] SistemaDeCargadoDeDatos.Instance es nulo.");
                }
            }
            else
            {
                Debug.LogError("[Menú principal] No se pudo cargar GameData. Archivo posiblemente corrupto.");
            }
        }
        else
        {
            Debug.LogWarning("[Menú principal] No hay partida guardada para cargar.");
        }
    }

    public void Opciones()
    {
        // The main panel is hidden while options show, and nothing in this class shows it again.
        panelPrincipalMenu.SetActive(false);
        panelOpciones.SetActive(true);

        Debug.Log("[Menú principal] Mostrando panel de Opciones.");
    }

    public void Salir()
    {
        Debug.Log("[Menú principal] Saliendo...");
        // Application.Quit has no effect inside the Unity editor, so only the log appears there.
        Application.Quit();
    }

    private void ConfirmarNuevaPartida()
    {
        panelConfirmacion.SetActive(false);
        // This button is on the confirmation panel, which NuevaPartida opens only after finding
        // the manager and an existing save.
        GestorDeGuardadoYCargaDeDatos.Instance.CrearNuevaPartida();
        Debug.Log("[Menú principal] Nueva Partida confirmada. Cargando escena...");
        SceneManager.LoadScene(gameSceneName);
    }

    private void CancelarNuevaPartida()
    {
        // Cancelling only hides the panel; the save and the main panel stay as they were.
        panelConfirmacion.SetActive(false);
        Debug.Log("[Menú principal] Nueva Partida cancelada por el usuario.");
    }
}
