/*
 * Turns an integer tier, such as IEquipment.EquipmentTier, into a tag string.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data {
    public interface ITierColors {
        string GetTagForTier(int tier);
    }
}
