/// <summary>
/// The menu scene's popups, in the order of MainMenuManager.subMenus.
/// </summary>
public enum SubMenuNames {
	NO_VIDEO_POPUP,
	CONGRATS_POPUP
}
