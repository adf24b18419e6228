using UnityEngine;
using UnityEngine.SceneManagement;

public class FinalizarJuego : MonoBehaviour
{
    /// <summary>
    /// Loads the final scene by name; it must be in the build settings.
    /// </summary>
    private void OnTriggerEnter(Collider other) 
    {
        if (other.CompareTag("Player"))
        {
            // Acciones al terminar el juego
            Debug.Log("¡ENHORABUENA, COMPLETASTE LA DEMO!");

            // Cargar siguiente escena
            SceneManager.LoadScene("EscenaFinal");
        }
    }
}
