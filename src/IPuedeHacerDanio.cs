/// <summary>
/// Marca lo que puede hacer daño: espadas y proyectiles.
/// </summary>
public interface IPuedeHacerDanio
{
}
