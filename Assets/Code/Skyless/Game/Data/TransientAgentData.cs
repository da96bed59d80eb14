/*
 * Holds a root GameObject and a motor GameObject, both set by the constructor.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public class TransientAgentData
	{
		public GameObject RootObj;
		public GameObject MotorObj;

		public TransientAgentData(GameObject root, GameObject motor)
		{
			RootObj = root;
			MotorObj = motor;
		}
	}
}
