/*
 * Exposes the array of LevelProperties that makes up the level progression.
 */
using Skyless.Assets.Code.Skyless.Game.Data;

using UnityEngine;
#pragma warning disable 1591
namespace Skyless.Assets.Code.Skyless.Game.Config
{

    public interface ILevelProgression
    {
        LevelProperties[] LevelProgression { get; }
    }
}
