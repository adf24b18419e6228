using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Options panel: a toggle turns a named URP renderer feature on or off, and the choice is kept in
/// PlayerPrefs.
/// </summary>
public class PanelOpciones : MonoBehaviour
{
    public Toggle effectToggle;    // Toggle para activar/desactivar el efecto
    public Button backButton;    // Botón para volver a la pantalla anterior

    // Nombre del ScriptableRendererFeature que quieres controlar
    public string fullScreenEffectName = "ShaderEfectoAntiguoFSPRF";
    public GameObject panelPrincipalMenu; // Referencia al panel principal del menú
    public GameObject panelOpciones; // Referencia al panel de opciones

    private UniversalRendererData _universalRendererData; // Referencia al Universal Renderer Data asignado al URP Asset

    /// <summary>
    /// The renderer data must be found before LoadEffectState runs, otherwise applying the saved
    /// state only logs an error.
    /// </summary>
    void Start()
    {
        // Asigna los listeners a los controles de la UI
        if (effectToggle != null)
        {
            effectToggle.onValueChanged.AddListener(ToggleFullScreenEffect);
        }
        if (backButton != null)
        {
            backButton.onClick.AddListener(Volver);
        }

        FindUniversalRendererData(); // Encuentra la referencia al renderer data
        LoadEffectState(); // Carga el estado guardado del efecto y lo aplica
    }

    // Método para encontrar la referencia al Universal Renderer Data
    void FindUniversalRendererData()
    {
        UniversalRenderPipelineAsset urpAsset = GraphicsSettings.defaultRenderPipeline as UniversalRenderPipelineAsset;
        if (urpAsset != null)
        {
            // Intenta encontrar el Universal Renderer Data en el URP Asset
            if (urpAsset.rendererDataList.Length > 0)
            {
                // Only the first renderer in the list is searched; features on other renderers are
                // never toggled.
                UniversalRendererData rendererData = urpAsset.rendererDataList[0] as UniversalRendererData;
                if (rendererData != null)
                {
                    _universalRendererData = rendererData;
                    Debug.Log($"[ControladorOpciones] Found Universal Renderer Data: {_universalRendererData.name}");
                    return;
                }
            }
            Debug.LogError("[ControladorOpciones] No UniversalRendererData found in URP Asset or invalid type.");
        }
        else
        {
            Debug.LogError("[ControladorOpciones] Universal Render Pipeline Asset not found in GraphicsSettings.");
        }
    }

    // Carga y aplica el estado guardado del efecto
    void LoadEffectState()
    {
        // When no key is stored, the default of 1 turns the effect on the first time.
        bool isEnabled = PlayerPrefs.GetInt("FullScreenEffectEnabled", 1) == 1; // 1 es activado por defecto

        if (effectToggle != null)
        {
            // Setting isOn fires onValueChanged when the value changes, so the effect may be
            // applied twice; doing so has the same result both times.
            effectToggle.isOn = isEnabled;
        }
        ToggleFullScreenEffect(isEnabled);
    }

    // Método para alternar el ScriptableRendererFeature
    public void ToggleFullScreenEffect(bool enable)
    {
        if (_universalRendererData == null)
        {
            Debug.LogError("[ControladorOpciones] Universal Renderer Data is not assigned. Cannot toggle effect.");
            return;
        }

        var featureEncontrada = _universalRendererData.rendererFeatures.FirstOrDefault(
            (ScriptableRendererFeature feature) => feature != null && feature.name == fullScreenEffectName
        );

        if (featureEncontrada != null)
        {
            // This changes the renderer data asset itself, so in the editor the state persists
            // beyond play mode.
            featureEncontrada.SetActive(enable); // Activa/Desactiva el Renderer Feature
            Debug.Log($"[ControladorOpciones] FullScreen Effect '{fullScreenEffectName}' {(enable ? "activado" : "desactivado")}.");

            // Guardar el estado del efecto
            PlayerPrefs.SetInt("FullScreenEffectEnabled", enable ? 1 : 0);
            PlayerPrefs.Save();
        }
        else
        {
            Debug.LogWarning($"[ControladorOpciones] FullScreen Effect '{fullScreenEffectName}' no encontrado en el Universal Renderer Data.");
        }
    }

    public void Volver()
    {
        panelOpciones.SetActive(false);
        panelPrincipalMenu.SetActive(true);

        Debug.Log("[ControladorOpciones] Volviendo al panel principal del menú.");
    }
}
