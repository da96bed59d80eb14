/*
 * Holds a locomotive's data on its GameObject: the associated ship quality, blueprint sprite, slot
 * counts, animation and audio manager references, headlight objects and movement tuning values
 * grouped in an inspector tab. Its only behaviour is a cached Transform getter and
 * self-destruction.
 */
using Priderel.Core;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Art.Managers;
using Skyless.Assets.Code.Skyless.Audio.Managers;
using UnityEngine;
namespace Skyless.Assets.Code.Skyless.Game.Player
{
	public class LocomotiveProperties : MonoBehaviour
	{
		[Header("Ship Quality Id")] 
		public int QualityId;
		public Quality AssociatedQuality;

		[Header("Locomotive Blueprint")] 
		public Sprite BluePrint;

		/// <summary>
		/// The Range attributes limit slot counts in the inspector to 0–2 for weapon slots and 0–3
		/// for the others.
		/// </summary>
		[Header("Ship Slots")]
		[Range(0, 2)] public int SmallWeapon;
		[Range(0, 2)] public int LargeWeapon;
		[Range(0, 3)] public int Bridge;
		[Range(0, 3)] public int Plating;
		[Range(0, 3)] public int Auxiliary;

		[Header("External Refs")] 
		public PlayerAnimationManager PlayerAnimationManager;
		public ActorAudioManager ActorAudioManager;

		private Transform _trans;
		public GameObject[] HeadlightGameObjects;

		/// <summary>
		/// Looks up the Transform on first use and returns the stored reference after that.
		/// </summary>
		public Transform Trans => _trans ?? (_trans =  GetComponent<Transform>());

		/// <summary>
		/// A Range of 1 to 1 pins the inspector value to 1.
		/// </summary>
		[Range(1, 1)]
		public int Scout = 1; // used to be configurable per ship, now same for everyone (Set to one to start. Increment Num to upgrade Functionality or easily find nerfs.)
		[Tooltip("Max % decrease in AngularThrust when Thrusting forward or backward. No thrust = 100%, full thrust = this value.")]
		[Range(0, 1)]
		[TabGroup("Movement")]
		public float AngularSpeedModifier = .5f;
		[TabGroup("Movement")]
		public float MaxSpeed = 100.0f;
		[TabGroup("Movement")]
		public float ForwardThrust, BackwardThrust, LateralThrust, AngularThrust;
		[TabGroup("Movement")]
		public float Mass;
		[TabGroup("Movement")]
		public float LinearDrag;
		[TabGroup("Movement")]
		public float AngularDrag;
		[TabGroup("Movement")]
		public float LinearDragStopMod = 2f;
		[Range(0, 1)]
		[TabGroup("Movement")]
		public float SkidSuppression = 1;
		[TabGroup("Movement")]
		public float ThrustDepletion = 1;
		[TabGroup("Movement")]
		public float ThrustRegain = .5f;

		static float _angularDragStopMod = 2;

		public void DestroySelf()
		{
			// Application.isEditor is also true in play mode inside the editor, so
			// DestroyImmediate runs there too; in builds Destroy removes the object at the end of
			// the frame.
			if (Application.isEditor) DestroyImmediate(gameObject);
			else Destroy(gameObject);
		}
	}
}
