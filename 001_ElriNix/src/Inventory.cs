// The game's inventory: the ids of its kinds of items, 1..7 as UIInventoryDialog fills its cells.
public class Inventory
{
	public enum InventoryElement { Diesel = 1, Ballast, Detonator, Helium, Alloy, Stone, Wood }
}
