/*
 * Lists the player ship LocomotiveProperties entries as an enumerable sequence.
 */
using System.Collections.Generic;

using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Player;


namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public interface IPlayerShipLibrary
    {
        IEnumerable<LocomotiveProperties> PlayerShips { get; }
    }
}
