using System.Collections.Generic;
using UnityEngine;

public class Inventario : MonoBehaviour
{
    [SerializeField]
    public int capacidadMaxima = 10; // Establece esto desde el Inspector

    [SerializeField]
    private List<GameObject> inventario = new List<GameObject>();

    // Método para añadir un objeto al inventario
    public void AgregarAlInventario(GameObject objeto)
    {
        if (inventario.Count < capacidadMaxima)
        {
            inventario.Add(objeto);
            Debug.Log("Objeto " + objeto.name + " agregado al inventario.");
        }
        else
        {
            Debug.Log("No hay espacio en el inventario.");
        }
    }

    // Método para eliminar un objeto del inventario
    public void EliminarDelInventario(GameObject objeto)
    {
        if (inventario.Contains(objeto))
        {
            inventario.Remove(objeto);
            Debug.Log("Objeto " + objeto.name + " eliminado del inventario.");
        }
        else
        {
            Debug.Log("El objeto no está en el inventario.");
        }
    }

    // Método para abrir el inventario (placeholder)
    public void AbrirInventario()
    {
        Debug.Log("Inventario:");
        foreach (var objeto in inventario)
        {
            Debug.Log(objeto.name);
        }
    }
}
