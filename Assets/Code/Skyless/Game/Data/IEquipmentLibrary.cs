/*
 * Lists all equipment and looks up one item by its quality id.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public interface IEquipmentLibrary
    {
        IEnumerable<IEquipment> Equipment { get; }
        IEquipment GetByQualityId(int qualityId);
    }
}
