/*
 * An equipment item: its settable associated quality, its GameObject and its tier, plus quality
 * requirements through IRequiresQualities.
 */
using Priderel.Core;
using Priderel.Core.Interfaces;

using UnityEngine;

# pragma warning disable 1591

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public interface IEquipment : IRequiresQualities
    {
        Quality AssociatedQuality { get; set; }
        GameObject GameObject { get; }
        int EquipmentTier { get; }
    }
}
