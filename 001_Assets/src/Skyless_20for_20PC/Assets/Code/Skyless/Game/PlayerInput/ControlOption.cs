/*
 * Lists the player actions; Fire through Dash take the values 12 to 22, and the Horizontal and
 * Vertical axes take 52 and 53, and these values double as input action ids.
 */
namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
    public enum ControlOption
    {
        Fire = 12,
        Jump,
        CancelJump,
        Melee,
        ChangeWeapons,
        Inventory,
        Map,
        PointLeft,
        PointRight,
        Pause,
        Dash,
        Horizontal = 52,
        Vertical = 53
    }
}
