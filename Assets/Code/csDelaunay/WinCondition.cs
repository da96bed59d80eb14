/*
 * Lists the winding directions: clockwise, counterclockwise or none.
 */
namespace csDelaunay {
	public enum Winding {
		CLOCKWISE,
		COUNTERCLOCKWISE,
		NONE
	}
}
