/*
 * Five object tags, SceneRootObject through DestuctableTerrain, valued 0 to 4.
 */
namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
	public enum TagName
	{
		SceneRootObject,
		Player,
		Agent,
		Projectile,
		DestuctableTerrain
	}

}
