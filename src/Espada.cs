/*
 * Abstract weapon that deals damage on trigger contact, giving its fixed base damage to any
 * IDaniable component on the touched collider.
 */
using UnityEngine;

public abstract class Espada : MonoBehaviour, IEquipable, ICogible, IPuedeHacerDanio
{
    public string IdObjeto { get; set; } = "EspadaGenerica";
    protected Jugador usuarioEspada { get; set; }
    public Jugador Usuario { get => usuarioEspada; set => usuarioEspada = value; }
    public bool Equipado { get; set; }
    public virtual bool Recogido { get; set; }
    protected float capacidadDeHacerDanio { get; set; }
    /// <summary>
    /// Get-only with an initializer, so subclasses cannot change this value.
    /// </summary>
    public int CantidadDanioBase { get; } = 10;

    /// <summary>
    /// Unity calls this only when one collider is a trigger; targets without IDaniable are skipped.
    /// </summary>
    void OnTriggerEnter(Collider cualquierCollider)
    {
        Debug.Log("Algo estoy tocando fijo");
        // Each touch hands on CantidadDanioBase, 10 by default.
        cualquierCollider.GetComponent<IDaniable>()?.RecibirDanio(CantidadDanioBase);
    }

    public void CalcularDanio(int CantidadDanioBase)
    {
    }
}
