/*
 * Highlights a skinned mesh by writing shader overrides into a MaterialPropertyBlock, so the
 * shared material asset is not changed. Activar reads the renderer's current block, sets the main
 * colour, transparency and Fresnel contour values under the configured property names, and writes
 * it back. Desactivar clears the overrides. Awake must run first, because it creates the block
 * that Activar reuses.
 */
using UnityEngine;

public class Resaltado : MonoBehaviour
{
    [SerializeField] private SkinnedMeshRenderer render;
    /// <summary>
    /// Created once in Awake and reused by every Activar call; it stays null when render is
    /// unassigned.
    /// </summary>
    private MaterialPropertyBlock propertyBlock;

    [Header("Configuración de Color Principal y Transparencia")]
    [SerializeField] private string nombreColorPrincipal = "_Color";
    [SerializeField] private Color colorPrincipal = Color.white;
    [SerializeField] private string nombreTransparencia = "_Transparencia";
    /// <summary>
    /// Sent to the shader property named by nombreTransparencia; the Range attribute keeps
    /// Inspector values between 0 and 1.
    /// </summary>
    [SerializeField][Range(0f, 1f)] private float opacidad; 

    [Header("Configuración de Emisión Fresnel")]
    [SerializeField] private string nombreColorFresnel = "_ColorContorno";
    [SerializeField] private Color colorEmisionFresnel = Color.white;
    [SerializeField] private string nombreIntensidadFresnel = "_FuerzaContorno";
    [SerializeField] private float intensidadEmisionFresnel = 2f;
    [SerializeField] private bool activarEmisionFresnel = true;


    private void Awake()
    { 
        // Disabling only stops Unity callbacks, not direct calls, so Activar and Desactivar still
        // check render themselves.
        if (render == null)
        {
            this.enabled = false; // Desactiva el script si no se encuentra el SkinnedMeshRenderer.
            return;
        }
        
        propertyBlock = new MaterialPropertyBlock();
    }

    public void Activar() 
    {
        if (render != null)
        {
            Debug.Log("Resaltando con Fresnel");
            // Reading the current block first keeps any other per-renderer overrides, so only the
            // properties named below change.
            render.GetPropertyBlock(propertyBlock);

            // Configurar color principal y transparencia
            propertyBlock.SetColor(nombreColorPrincipal, colorPrincipal);
            propertyBlock.SetFloat(nombreTransparencia, opacidad);


            // Configurar el efecto Fresnel
            if (activarEmisionFresnel)
            {
                propertyBlock.SetColor(nombreColorFresnel, colorEmisionFresnel);
                propertyBlock.SetFloat(nombreIntensidadFresnel, intensidadEmisionFresnel);
            }
            else
            {
                // Para desactivar el Fresnel, establecemos su intensidad a 0
                // y reseteamos su color.
                propertyBlock.SetColor(nombreColorFresnel, Color.black);
                // The property names are still written here, so this branch overrides whatever the
                // material had for the contour instead of leaving it as it was.
                propertyBlock.SetFloat(nombreIntensidadFresnel, 0f);
            }
            
            render.SetPropertyBlock(propertyBlock);
        }
    }

    public void Desactivar() {
        if (render != null) {
            // Passing null removes every per-renderer override, not only the ones Activar set, so
            // the renderer falls back to its material values.
            render.SetPropertyBlock(null);
        }
    }

}
