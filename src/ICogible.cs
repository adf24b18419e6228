/// <summary>
/// Objeto que se puede recoger del escenario.
/// </summary>
public interface ICogible
{
}
