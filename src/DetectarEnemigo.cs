/*
 * Casts a ray from the centre of the main camera's view against the enemy layers and tracks which
 * enemy is being looked at. When the target changes, it moves the highlight through each enemy's
 * Resaltado component. DetectarEnemigos does the work when its owner calls it, and EnemigoActual
 * exposes the result. The last hit state colours the editor gizmo.
 */
using UnityEngine;

public class DetectarEnemigo : MonoBehaviour
{
    public LayerMask capaEnemigos;
    public float maxDistancia = 15f;

    private Camera camaraJugador;
    private GameObject enemigoActual;
    private bool ultimoDetectado;

    public GameObject EnemigoActual { get { return enemigoActual; } }

    private void Awake()
    {
        camaraJugador = Camera.main;
    }

    public void DetectarEnemigos()
    {
        if (camaraJugador == null) return;

        RaycastHit hitInfo;

        // Viewport point (0.5, 0.5) is the screen centre. Only a collider under the crosshair,
        // within maxDistancia and on capaEnemigos, counts.
        if (Physics.Raycast(camaraJugador.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out hitInfo, maxDistancia, capaEnemigos))
        {
            ultimoDetectado = true;
            GameObject nuevoEnemigo = hitInfo.collider.gameObject;

            // The highlight changes only when the hit object differs. Looking at the same enemy
            // across calls does not re-activate it.
            if (enemigoActual != nuevoEnemigo)
            {
                if (enemigoActual != null) DesactivarResaltado(enemigoActual);
                enemigoActual = nuevoEnemigo;
                ActivarResaltado(enemigoActual);
            }
        }
        else
        {
            ultimoDetectado = false;
            if (enemigoActual != null)
            {
                // A miss clears the highlight of the previous target and forgets it.
                DesactivarResaltado(enemigoActual);
                enemigoActual = null;
            }
        }
    }

    private void ActivarResaltado(GameObject enemigo)
    {
        Resaltado resaltado = enemigo.GetComponent<Resaltado>();
        if (resaltado != null) resaltado.Activar();
        else Debug.LogWarning("El enemigo '" + enemigo.name + "' no tiene el script 'Resaltado'.");
    }

    private void DesactivarResaltado(GameObject enemigo)
    {
        Resaltado resaltado = enemigo.GetComponent<Resaltado>();
        if (resaltado != null) resaltado.Desactivar();
        else Debug.LogWarning("El enemigo '" + enemigo.name + "' no tiene el script 'Resaltado'.");
    }

    private void OnDrawGizmos()
    {
        if (camaraJugador == null) return;

        Gizmos.color = ultimoDetectado ? Color.red : Color.green;

        Vector3 origen = camaraJugador.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, camaraJugador.nearClipPlane));
        Vector3 direccion = camaraJugador.transform.forward;

        Gizmos.DrawLine(origen, origen + direccion * maxDistancia);
        Gizmos.DrawSphere(origen + direccion * maxDistancia, 0.1f);
    }
}
