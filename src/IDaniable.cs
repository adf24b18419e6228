/// <summary>
/// Lo que puede recibir daño, por ejemplo un enemigo golpeado por la espada.
/// </summary>
public interface IDaniable
{
    void RecibirDanio(int cantidadDanio);
}
