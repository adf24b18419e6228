using UnityEngine;

public class ProyectilMagico : Proyectil
{
    /// <summary>
    /// Units per second along the forward axis, set once in Start.
    /// </summary>
    public float velocidad = 2.5f;
    public int danio = 100;
    public float tiempoDeVida = 3f;
    private Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        // Destruye el proyectil cuando ha pasado cierto tiempo
        Destroy(gameObject, tiempoDeVida);
        // Referencia del rigidbody
        rb = GetComponent<Rigidbody>();

        // Without a Rigidbody the projectile never moves but is still destroyed when tiempoDeVida
        // runs out.
        if (rb != null)
        {
            // asigna velocidad al proyectil
            rb.linearVelocity = transform.forward * velocidad;
        }
        else
        {
            Debug.LogError("No se ha encontrado el componente RigidBody del proyectil");
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        // Si el proyectil choca con un enemigo se le hace daño
        Collider col = collision.collider;

        // Ignorar colisiones con otros proyectiles o el jugador
        if (col.CompareTag("Proyectil") || col.CompareTag("Player"))
        {
            // Returns before any Destroy, so projectiles and the player neither stop nor consume
            // it.
            return;
        }

        if (col.CompareTag("Enemigo"))
        {
            // An object tagged Enemigo with no EnemigoGenerico takes no damage, but the projectile
            // is still destroyed.
            EnemigoGenerico enemigo = col.GetComponent<EnemigoGenerico>();
            if (enemigo != null)
            {
                enemigo.RecibirDanio(danio);  // Usamos RecibirDanio para infligir daño
            }

            // Destruir el proyectil después de golpear al enemigo
            Destroy(gameObject);
        }
        else if (col.CompareTag("Destruible"))
        {
            // Si choca con un objeto destruible, destruir ambos
            Destroy(col.gameObject);  // Destruir el objeto destruible
            // Every branch after the ignore check ends with the projectile destroyed.
            Destroy(gameObject);      // Destruir el proyectil
        }
        else
        {
            // Si colisiona con otro objeto (no enemigo ni destruible), destruir el proyectil
            Destroy(gameObject);
        }
    }
}
