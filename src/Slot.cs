/// <summary>
/// ItemContainer subtype adding no members of its own.
/// </summary>
public class Slot : ItemContainer
{
}
