/*
 * Asset listing tutorials and splitting them by a list of viewed ids. Unseen tutorials are those
 * whose Id is absent from the list; seen ones are those whose Id is present.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "TutorialLibrary", menuName = "Skyless Objects/Tutorials/New Library", order = 12)]
	public class TutorialLibrary : ScriptableObject, ITutorialLibrary
	{
		public List<Tutorial> Tutorials;

		public List<Tutorial> ReturnUnseenTutorials(List<int> ids)
		{
			// Each Contains scans the id list, so the cost grows with the number of tutorials
			// times the number of ids.
			return Tutorials.Where(x => !ids.Contains(x.Id)).ToList();
		}

		public List<Tutorial> ReturnSeenTutorials(List<int> ids)
		{
			return Tutorials.Where(x => ids.Contains(x.Id)).ToList();
		}

	}
}
