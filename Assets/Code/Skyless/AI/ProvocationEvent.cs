/*
 * Events that can provoke an agent; they are also the key for IConfiguration.ProvocationCooldown.
 */
namespace Skyless.Assets.Code.Skyless.AI
{
	public enum ProvocationEvent
	{
		Periodic,
		HitByWeapon,
		ActorEntersHeadlight,
		EntersActorsHeadlight,
		CollisionWithActor
	}
}
