// The game's item-drop chances in percent after a whip (SUGAR) or a cake (BOT), passed as the chance to
// ItemForChargeVisualizer and CollectionController. No other code holds them; both take the code's usual item
// chance, 15 (ItemForChargeVisualizer.tryStartItem).
public class ResourseController
{
	public enum SimpleResourceType { SUGAR = 15, BOT = 15 }
}
