/*
 * Serializable record of viewed tutorial ids and a flag that turns tutorials off.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Interfaces.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	[System.Serializable]
	public class TutorialState
	{
		public List<int> TutorialsViewed;
		public bool TutorialsDisabled;

		public TutorialState()
		{
			// Starts the viewed list empty rather than null.
			TutorialsViewed = new List<int>();
		}
	}
}
