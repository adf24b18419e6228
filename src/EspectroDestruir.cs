using UnityEngine;

/// <summary>
/// Adds hit, death and attack animation triggers on top of the base enemy.
/// </summary>
public class EspectroDestruir : EnemigoGenerico
{
    protected override void Awake()
    {
        base.Awake(); // Llama al Awake de EnemigoGenerico (para obtener el Animator, vida, etc.)
    }

    public override void RecibirDanio(int cantidadDanio)
    {
        base.RecibirDanio(cantidadDanio); // Llama al método de la clase base

        // Si el enemigo sigue vivo y tenemos la animación de recibir daño:
        if (vidaActual > 0 && animator != null)
        {
            animator.SetTrigger("Hit"); // Activa la animación (asegúrate de que el nombre del Trigger es correcto)
        }
    }

    protected override void Morir()
    {
        if(vidaActual>0) return; // Si no está muerto, no ejecuta la animación de muerte

        // Si tenemos la animación de morir y el animator está asignado:
        if (animator != null)
        {
            // Set before base.Morir so the death animation starts before the delayed destroy.
            animator.SetTrigger("Die"); // Activa la animación
        }
        // Llama a la lógica base de EnemigoGenerico, que usa deathAnimationDelay
        base.Morir(); 
    }

    public override void Atacar(GameObject objetivo)
    {
        // Primero, llama a la lógica de ataque base
        base.Atacar(objetivo);

        // Luego, activa la animación específica del espectro:
        if (animator != null)
        {
            // Fired in addition to the base Atacar trigger, even when PuedeAtacar is false and the
            // turn was already passed back.
            animator.SetTrigger("Attack");
        }
        
        Debug.Log("EspectroDestruir Ataca");
    }
}
