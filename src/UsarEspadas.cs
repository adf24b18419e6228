/*
 * Turns each left-click press into one sword attack, which only logs a message.
 */
using UnityEngine;

public class UsarEspadas : MonoBehaviour
{
    public void GestionarEspada()
    {
        if (Input.GetMouseButtonDown(0)) // Clic izquierdo único para atacar
        {
            Atacar();
        }
    }

    public void Atacar()
    {
        Debug.Log("Atacando con la espada...");
    }
}
