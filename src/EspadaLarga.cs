/*
 * Sword whose only change is setting its identifier in Awake.
 */
using UnityEngine;

public class EspadaLarga : Espada
{
    private void Awake()
    {
        IdObjeto = "EspadaLarga";
    }

    public void Atacar()
    {

    }
}
