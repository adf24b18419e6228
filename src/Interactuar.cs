/*
 * Handles the interact action. A ray from the player camera's position along its forward axis,
 * limited to rangoInteraccion and capaInteractuable, finds what the player is looking at.
 * Equippable targets are handed to EquipacionObjetos by their IdObjeto. Pickable targets and
 * anything else are only logged.
 */
using UnityEngine;

public class Interactuar : MonoBehaviour
{
    [SerializeField]
    private LayerMask capaInteractuable; // Configurable desde el Inspector
    [SerializeField]
    private float rangoInteraccion = 5f; // Rango del raycast
    private Animator animator;

    // Start is called before the first frame update
    public void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void CogerObjeto(ControlCamaraJugador ccj, EquipacionObjetos eo)
    {
        Transform camaraTransform = ccj.PosicionCamaraJugador;
        RaycastHit hit;

        if (Physics.Raycast(new Ray(camaraTransform.position, camaraTransform.forward), out hit, rangoInteraccion, capaInteractuable))
        {
            Debug.Log("Encontramos un objeto " + hit.collider.gameObject.name);

            // Si el objeto implementa la interfaz IEquipable
            if (hit.collider.TryGetComponent<IEquipable>(out var equipable))
            {
                Debug.Log("Equipamos el objeto " + hit.collider.gameObject.name);
                eo.EquiparObjeto(equipable.IdObjeto);
                // The sword animation flag depends on the hit GameObject's name, not on IdObjeto.
                // A differently named sword object still equips but leaves EspadaEquipada false.
                if (hit.collider.gameObject.name == "EspadaLarga")
                {
                    animator.SetBool("EspadaEquipada", true);
                }
            }
            // Si el objeto implementa la interfaz ICogible
            else if (hit.collider.TryGetComponent<ICogible>(out var cogible))
            {
                Debug.Log("Guardamos el objeto " + hit.collider.gameObject.name + " en el inventario");
            }
            else
            {
                Debug.Log("El objeto no es interactuable.");
            }
        }
        else
        {
            Debug.Log("No hay nada con lo que interactuar");
        }
    }
}
