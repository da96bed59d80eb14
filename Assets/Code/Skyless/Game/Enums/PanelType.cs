/*
 * Eleven UI panel kinds; IControllerService keys its stored panels by these.
 */
namespace Skyless.Assets.Code.Skyless.Game.Enums
{
	public enum PanelType
	{
		Storylet,
		Shop,
		Shipyard,
		Bank,
		Bazaar,
		Hold,
		Profile,
		Journal,
		Officers,
		Possessions,
		Traversal,
	}

}
