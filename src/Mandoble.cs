/*
 * Another Espada subclass that inherits all behaviour unchanged.
 */
using UnityEngine;

public class Mandoble : Espada
{
    
}
