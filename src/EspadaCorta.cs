/*
 * Sword that adds nothing; its damage and identifier come from Espada.
 */
using UnityEngine;

public class EspadaCorta : Espada
{
    
}
