/*
 * Ship lookups by quality id: blueprint Sprite, prefab name, and slot count per Category.
 */
using Priderel.Interfaces.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IPlayerShipService
    {
        Sprite ReturnShipBlueprint(int shipQualityId);
        string ReturnShipPrefabName(int shipQualityId);
        int ReturnSlotCategoryCount(int qualityId, Category cat);
    }
}
