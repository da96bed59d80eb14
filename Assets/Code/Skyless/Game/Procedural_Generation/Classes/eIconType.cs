/*
 * Twelve icon kinds, valued 0 to 11 in declaration order, starting at Mystery.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
	public enum eIconType
    {
        Mystery,
        Port,
        Ghastly,
        Grave,
        Glisters,
        Crave,
        Wonder,
        Horror,
        Transit,
        Weather,
        Platform,
        Dark
    }
}
