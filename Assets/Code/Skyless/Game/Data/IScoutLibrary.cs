/*
 * Looks up a Scout by the id of its quality.
 */
using Priderel.Core;

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public interface IScoutLibrary
    {
        Scout GetByQualityId(int qualityId);
    }
}
