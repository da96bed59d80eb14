/*
 * Builds an avatar from stacked child objects. Each part's root holds one child per variant, and
 * showing a variant means activating only that child. Awake captures the children of the five
 * roots, so the update methods need it to have run first.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
	public class AvatarCreator:MonoBehaviour
	{
		public Transform Head;
		public Transform Brow;
		public Transform Nose;
		public Transform Chin;
		public Transform Body;

		private GameObject[] _head;
		private GameObject[] _brows;
		private GameObject[] _noses;
		private GameObject[] _chins;
		private GameObject[] _bodies;

		

		void Awake()
		{
			_head = PopulateList(Head);
			_brows = PopulateList(Brow);
			_noses = PopulateList(Nose);
			_chins = PopulateList(Chin);
			_bodies = PopulateList(Body);
		}

		/// <summary>
		/// Returns the children in hierarchy order and leaves only the first one active, so a fresh
		/// avatar shows variant 1 of each part. A root with no children gives an empty array.
		/// </summary>
		private static GameObject[] PopulateList(Transform root)
		{
			GameObject[] gameObjects = new GameObject[root.childCount];
			for (int i = 0; i < root.childCount; i++)
			{
				GameObject go = root.GetChild(i).gameObject;

				gameObjects[i] = go;
				if (i != 0)
				{
					go.SetActive(false);
				}
			}

			return gameObjects;
		}

		/// <summary>
		/// Ids are 1-based: 0 hides every chin, and id n shows only child n-1, so chinId 2 shows
		/// index 1. An id above the child count hides them all. The other update methods follow the
		/// same rule.
		/// </summary>
		public void UpdateChin(int chinId)
		{
			for (int i = 0; i < _chins.Length; i++)
			{
			  if(chinId == 0)
				  _chins[i].SetActive(false);
			  else
				  _chins[i].SetActive(i == chinId -1);
			}
		}

		public void Updatehead(int headId)
		{
			for (int i = 0; i < _head.Length; i++)
			{
			  if (headId == 0)
				  _head[i].SetActive(false);
			  else
				  _head[i].SetActive(i == headId -1);
			}
		}

		public void UpdateNose(int noseId)
		{
			for (int i = 0; i < _noses.Length; i++)
			{
			  if(noseId == 0)
				  _noses[i].SetActive(false);
			  else
				  _noses[i].SetActive(i == noseId -1);
			}
		}

		public void UpdateBrow(int browId)
		{
			for (int i = 0; i < _brows.Length; i++)
			{
				if (browId == 0)
					_brows[i].SetActive(false);
				else
					_brows[i].SetActive(i == browId -1);
			}
		}

		public void UpdateBody(int bodyId)
		{
			for (int i = 0; i < _bodies.Length; i++)
			{
				if(bodyId == 0)
					_bodies[i].SetActive(false);
				else
					_bodies[i].SetActive(i == bodyId - 1);
			}
		}

		/// <summary>
		/// Unity's int Range excludes its maximum, so each part gets id 1, 2 or 3, which are the
		/// first three children.
		/// </summary>
		public void Randomise()
		{
			Updatehead(Randomizer.Range(1, 4));
			UpdateBrow(Randomizer.Range(1, 4));
			UpdateNose(Randomizer.Range(1, 4));
			UpdateChin(Randomizer.Range(1, 4));
			UpdateBody(Randomizer.Range(1, 4));
		}
	}
}
