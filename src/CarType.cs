/// <summary>
/// Car class; the names are translation keys.
/// </summary>
public enum CarType
{
    Simple,
    SportCar,
    OffRoad,
    Heavy,
    Legendar
}
