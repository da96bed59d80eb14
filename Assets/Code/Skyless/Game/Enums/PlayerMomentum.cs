/*
 * Four momentum levels; ILocomotiveService exposes the player's current one.
 */
namespace Skyless.Assets.Code.Skyless.Game.Enums
{
	public enum PlayerMomentum
	{
		None,
		Slow,
		Medium,
		Fast
	}

}
