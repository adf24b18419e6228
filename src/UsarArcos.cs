/*
 * Drives the held bow from the mouse. Holding the right button charges it, releasing the button
 * cancels, and a left click while charging fires. Each step is forwarded to the Arco on the
 * currently equipped object.
 */
using UnityEngine;

public class UsarArcos : MonoBehaviour
{
    private bool cargandoArco = false;
    public void GestionarArco()
    {
        if (Input.GetMouseButton(1)) // Clic derecho sostenido
        {
            CargarArco();
        }

        if (Input.GetMouseButtonUp(1))
        {
            CancelarCarga();
        }

        // Checked after the release test, so a left click in the same frame the right button is
        // let go does not fire.
        if (Input.GetMouseButtonDown(0) && cargandoArco)
        {
            DispararArco();
        }
    }

    // El arco que el jugador tiene en las manos, si tiene uno
    private Arco ArcoEquipado()
    {
        GameObject objeto = GetComponent<EquipacionObjetos>().objetoEquipado;
        return objeto != null ? objeto.GetComponent<Arco>() : null;
    }

    public void CargarArco()
    {
        Debug.Log("Cargando el arco...");
        cargandoArco = true;
        Arco arco = ArcoEquipado();
        if (arco != null) arco.CargarArco();
    }

    public void CancelarCarga()
    {
        Debug.Log("Carga del arco cancelada.");
        cargandoArco = false;
        Arco arco = ArcoEquipado();
        if (arco != null) arco.CancelarCarga();
    }

    public void DispararArco()
    {
        Debug.Log("Disparando el arco...");
        cargandoArco = false;
        Arco arco = ArcoEquipado();
        if (arco != null) arco.DispararArco();
    }
}
