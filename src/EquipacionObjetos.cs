/*
 * Shows one held item at a time. Every equip first hides all entries of objetosEquipables and
 * clears the animator bool named after each one. It then activates the chosen item and links its
 * Arco or Espada component to the player. Items are chosen by a string id, and the result is left
 * in objetoEquipado for others to read.
 */
using UnityEngine;

public class EquipacionObjetos : MonoBehaviour
{
    [SerializeField]
    public GameObject objetoEquipado;
    [SerializeField]
    private GameObject[] objetosEquipables;
    private Animator animator;

    // Start is called before the first frame update
    public void Start()
    {
        animator = GetComponent<Animator>();
        animator.SetBool("EspadaEquipada", false);
    }
    public void DesequiparObjetosManos()
    {
        // Each item's GameObject name doubles as the name of an animator bool parameter.
        for (int i = 0; i < objetosEquipables.Length; i++)
        {
            objetosEquipables[i].SetActive(false);
            animator.SetBool(objetosEquipables[i].name, false);
            Debug.Log(objetosEquipables[i].name);
        }

    }

    public void EquiparObjeto(string objeto)
    {
        DesequiparObjetosManos();

        switch (objeto)
        {
            case "ArcoCorto":
                Debug.Log("Activando ArcoCorto");
                // Index 1 is the short bow and index 2 the long sword, so the array needs at least
                // three entries.
                objetoEquipado = objetosEquipables[1];
                objetoEquipado.SetActive(true);
                Arco arco = objetoEquipado.GetComponent<Arco>();
                if (arco != null)
                {
                    arco.Equipado = true;
                    arco.Usuario = GetComponent<Jugador>();
                }
                break;
            case "EspadaLarga":
                Debug.Log("Activando EspadaLarga");
                objetoEquipado = objetosEquipables[2];
                objetoEquipado.SetActive(true);
                Espada espada = objetoEquipado.GetComponent<Espada>();
                if (espada != null)
                {
                    espada.Equipado = true;
                    espada.Usuario = GetComponent<Jugador>();
                }

                break;
            // Only logs. Everything was already hidden, and objetoEquipado keeps its previous
            // object, now inactive.
            case "Mandoble":
                Debug.Log("Activando Mandoble");
                break;
            default:
                Debug.LogWarning("Objeto desconocido: " + objeto);
                break;
        }
    }
}
