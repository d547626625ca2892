/// <summary>
/// Item subtype with no behaviour of its own beyond Item.
/// </summary>
public class ScratcherItem : Item
{
    
}
