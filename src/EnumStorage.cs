/*
 * Enums of the map scene's screens.
 */
namespace EnumStorage
{
	public enum MAP_PANEL_UI
	{
		LEVEL,
		POPUP_EQUIP,
		Equip
	}
}
