/*
 * Two ways destruction is shown: through effects or through an animation.
 */
namespace Skyless.Assets.Code.Skyless.Game.Enums
{
    public enum DestructableEnum
    {
        UsingFx,
        UsingAnimation
    }
}
