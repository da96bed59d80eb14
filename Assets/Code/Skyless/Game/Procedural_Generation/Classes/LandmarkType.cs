/*
 * Five landmark kinds, Label through Secret, valued 0 to 4.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    public enum LandmarkType
    {
        Label,
        Port,
        Discovery,
        Spectacle,
        Secret
    }

}
