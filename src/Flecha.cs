/*
 * Projectile that adds a Recogido flag; its get-only CantidadDanioBase hides Proyectil's.
 */
using UnityEngine;

public class Flecha : Proyectil, IPuedeHacerDanio

{
   
    public bool Recogido { get; set; }
    public int CantidadDanioBase { get; }
    
    public void CalcularDanio(int CantidadDanioBase)
    {
    }

}
