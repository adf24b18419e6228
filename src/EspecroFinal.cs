using UnityEngine;

/// <summary>
/// Uses all base behaviour unchanged.
/// </summary>
public class EspecroFinal : EnemigoGenerico
{
    // Por el momento, todo lo que necesitamos del Espectro está definido en la clase padre,
    // por eso mantenemos la clase vacía.
}
