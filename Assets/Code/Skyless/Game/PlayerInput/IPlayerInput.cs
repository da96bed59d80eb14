/*
 * Input as four UniRx streams of ControlVelocity, for update, held, down and up. GetAll and
 * GetInput give pull-style reads, alongside readable key names and controller map strings.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
	public interface IPlayerInput
	{
		IObservable<ControlVelocity> WhenUpdate { get; }
		IObservable<ControlVelocity> WhenKeyHeld { get; }
		IObservable<ControlVelocity> WhenKeyDown { get; }
		IObservable<ControlVelocity> WhenKeyUp { get; }
        IEnumerable<ControlVelocity> GetAll();
		ControlVelocity GetInput(ControlOption option);
        string ReturnReadableKeyname(ControlOption key);
        List<string> TryControllerMaps();
	}

}
