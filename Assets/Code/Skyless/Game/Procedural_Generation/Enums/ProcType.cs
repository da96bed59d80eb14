/*
 * Four procedural content kinds, Port through Decoration, valued 0 to 3.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
    public enum ProcType
    {
        Port,
        Discovery,
        Spectacle,
        Decoration
    }

}
