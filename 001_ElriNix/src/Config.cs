// The game's shared settings object; it hands out the button and loader textures that UIDialog loads for every dialog.
public class Config
{
	public static readonly Config instance = new Config();

	public UITexture btnGold1 { get { return UIDialog.btnGold1; } }
	public UITexture btnSilver1 { get { return UIDialog.btnSilver1; } }
	public UITexture loader { get { return UIDialog.loader; } }
}
