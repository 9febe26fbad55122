/// <summary>
/// Santa boss trick; the number indexes SantaController's trick array.
/// </summary>
public enum TrickType
{
    None,
    MegaAttack
}
