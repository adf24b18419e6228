/*
 * Logs each trigger contact and destroys this object when a collider tagged Proyectil enters.
 */
using UnityEngine;

public class ElementoDestruible : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log($"{gameObject.name} detectó un trigger de {other.gameObject.name}");
        if (other.CompareTag("Proyectil"))
        {
            Destroy(gameObject);
        }
    }
}
