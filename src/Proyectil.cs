/*
 * Base projectile whose get-only CantidadDanioBase has no initializer, so it reads zero.
 */
using UnityEngine;

public class Proyectil : MonoBehaviour, IPuedeHacerDanio
{
   
    public int CantidadDanioBase { get; }

    public void CalcularDanio(int CantidadDanioBase)
    {
    }

}
