/*
 * Each control has an explicit integer that is neither in declaration order nor contiguous, with
 * gaps such as 4, 6 and 9. An int cast gives these numbers, not positions.
 */
namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{

	public enum ControlOption 
	{
		Horizontal = 0,
		Vertical = 1,
		LateralThrustRight = 10,
		LateralThrustLeft = 11,
		Cruise = 16,
		Chart = 2,
		Scout = 3,
		Pause = 5,
		Fire1 = 7,
		Fire2 = 8,
		Debug = 13,
		Interact = 17,
		UINavigationHorizontal = 18,
		UINavigationVertical = 19,
		/// <summary>
		/// Sits among the UI navigation entries, yet its value 37 follows ToggleTipBox's 36.
		/// </summary>
		UIScroll = 37,
		UISelect = 20,
		UICancel = 21,
		UILeftMenu = 22,
		UIRightMenu = 23,
		UIBottomMenu = 24,
		UIHideInfo = 25,
		UISubmit = 26,
		UITabRight = 27,
		UITabLeft = 28,
		LightToggle = 30,
		HoldToggle = 31,
		PossessionsToggle = 32,
		ProfileToggle = 33,
		JournalToggle = 34,
		OfficersToggle = 35,
		ToggleTipBox = 36,
		Explore = 41,
		Horn = 42,
	}

}
