/// <summary>
/// Objeto que el jugador puede llevar en las manos; EquipacionObjetos lo activa por su id.
/// </summary>
public interface IEquipable
{
    string IdObjeto { get; }
}
