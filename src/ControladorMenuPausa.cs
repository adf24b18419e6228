using UnityEngine;
using UnityEngine.UIElements; // Important for UIElements
using UnityEngine.SceneManagement;

/// <summary>
/// Pause menu in UI Toolkit: Escape toggles it, and it stops time, frees the cursor and blocks
/// player movement.
/// </summary>
public class ControladorMenuPausa : MonoBehaviour
{
    [Header("UI Toolkit")]
    public UIDocument menuPausa;

    // Referencias internas que se obtendrán de uiDocument
    private VisualElement rootElement;

    // Theese are the names to your fields on the UXMLs
    public string resumeButtonName = "reanudar_btn";
    public string saveButtonName = "guardar_btn";
    public string exitButtonName = "salir_btn";


    void Awake()
    {
        // Without a document, rootElement stays null and every method below quietly does nothing.
        if (menuPausa == null)
        {
            Debug.LogError("[PauseMenu] UIDocument del menú de pausa no asignado. Asegúrate de arrastrarlo desde la escena.");
            return;
        }

        // 1) Obtenemos la referencia al VisualElement raíz del UIDocument
        rootElement = menuPausa.rootVisualElement;

        // 2) Inicialmente ocultamos el menú
        if (rootElement != null)
        {
            rootElement.style.display = DisplayStyle.None;
        }
    }

    /// <summary>
    /// Handlers are attached in OnEnable and removed in OnDisable so that re-enabling the component
    /// never subscribes twice.
    /// </summary>
    void OnEnable()
    {
        if (rootElement == null) return;

        // Get the buttons from the UXML by their name and assign events
        Button resumeButton = rootElement.Q<Button>(resumeButtonName);
        if (resumeButton != null)
        {
            resumeButton.clicked += ResumeGame;
        }
        else
        {
            Debug.LogError($"[PauseMenu] Botón '{resumeButtonName}' no encontrado en el UIDocument. Verifica el ID en tu UXML.");
        }

        Button saveButton = rootElement.Q<Button>(saveButtonName);
        if (saveButton != null)
        {
            saveButton.clicked += SaveGameButton;
        }
        else
        {
            Debug.LogError($"[PauseMenu] Botón '{saveButtonName}' no encontrado en el UIDocument. Verifica el ID en tu UXML.");
        }

        Button exitButton = rootElement.Q<Button>(exitButtonName);
        if (exitButton != null)
        {
            exitButton.clicked += VolverAlMenuPrincipal;
        }
        else
        {
            Debug.LogError($"[PauseMenu] Botón '{exitButtonName}' no encontrado en el UIDocument. Verifica el ID en tu UXML.");
        }
    }

    void OnDisable()
    {
        if (rootElement == null) return;

        // Unsubscribe from events to avoid memory leaks
        Button resumeButton = rootElement.Q<Button>(resumeButtonName);
        if (resumeButton != null)
        {
            resumeButton.clicked -= ResumeGame;
        }

        Button saveButton = rootElement.Q<Button>(saveButtonName);
        if (saveButton != null)
        {
            saveButton.clicked -= SaveGameButton;
        }

        Button exitButton = rootElement.Q<Button>(exitButtonName);
        if (exitButton != null)
        {
            exitButton.clicked -= VolverAlMenuPrincipal;
        }
    }

    void Update()
    {
        // Standard key to open/close pause menu (ESC)
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Visibility is taken from the inline display style, which only PauseGame and
            // ResumeGame set.
            if (rootElement != null && rootElement.style.display == DisplayStyle.Flex)
            {
                ResumeGame(); // If menu is visible, close it
            }
            else
            {
                PauseGame(); // Show menu if it's not open
            }
        }
    }

    // Method to pause the game (usable from other scripts, e.g., from a defeat box)
    public void PauseGame()
    {
        // A time scale of zero stops Time.deltaTime-based updates and physics; Update still runs,
        // so Escape keeps working while paused.
        Time.timeScale = 0f;
        if (rootElement != null)
        {
            rootElement.style.display = DisplayStyle.Flex;
        }
        Cursor.lockState = CursorLockMode.None; // Free cursor
        Cursor.visible = true;
        if (SistemaDeGestionDeDatos.Instance != null && SistemaDeGestionDeDatos.Instance.jugadorScript != null)
        {
            // Movement is blocked separately because input-driven code may not depend on the time
            // scale.
            SistemaDeGestionDeDatos.Instance.jugadorScript.PuedeMoverse = false; // Disable player movement
        }
        
        
    }

    // Method to resume the game
    public void ResumeGame()
    {
        Time.timeScale = 1f;
        if (rootElement != null)
        {
            rootElement.style.display = DisplayStyle.None;
        }
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        if (SistemaDeGestionDeDatos.Instance != null && SistemaDeGestionDeDatos.Instance.jugadorScript != null)
        {
            SistemaDeGestionDeDatos.Instance.jugadorScript.PuedeMoverse = true; // Re-enable player movement
        }
    }

    // Method for the "Save" button
    public void SaveGameButton()
    {
        if (SistemaDeGestionDeDatos.Instance != null)
        {
            SistemaDeGestionDeDatos.Instance.GuardarPartida();
            Debug.Log("[PauseMenu] Partida guardada desde el menú de pausa.");
        }
        else
        {
            Debug.LogError("[PauseMenu] GameManager.Instance es nulo. No se pudo guardar.");
        }
        // The menu closes even when the save failed, returning control to the player.
        ResumeGame(); // Close the menu after saving
    }

    // Method for the "Exit" button (to return to main menu)
    public void VolverAlMenuPrincipal()
    {
        Debug.Log("[PauseMenu] Volviendo al menú principal.");
        // Time scale must be 1 again before the scene loads, because it is global and would
        // otherwise stay at zero in the main menu.
        ResumeGame(); // Ensure time scale is reset before changing scenes

        // ResumeGame locks the cursor, so it has to be freed again for the menu scene.
        Cursor.lockState = CursorLockMode.None; // Free cursor
        Cursor.visible = true;

        // The scene must be listed under this exact name in the build settings, or loading fails.
        SceneManager.LoadScene("MenuPrincipal"); // Asegúrate de que tu escena de menú se llame así
    }
}
