/*
 * Steers a ship toward the world point under a held left mouse button, easing its transform there
 * each frame, and pulls it toward a dock point while docked. Update reads input before moving. A
 * click after arrival at the dock therefore clears both dock flags, and that same frame's movement
 * already uses the new target. Setting Docked notifies the character observable.
 */
using UnityEngine;

using Zenject;

using Skyless.Assets.Code.Skyless.Game.Services;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class DummyPlayerMovement : MonoBehaviour
    {
        [Zenject.Inject] private IUnityTime _time;
        [Zenject.Inject] private ICharacterObservable _characterObservable;

        public float Speed = 5f;
        public float DockSpeed = 0.5f;
        public Vector3 start;
        /// <summary>
        /// This is the target for free movement. Its z is ignored when moving, which uses PosZ
        /// instead.
        /// </summary>
        private Vector3 Pos;

        public float PosZ = -2f;
        public bool FreezePositionUpdate = false;
        public Vector2 DockAtPosition = new Vector2(0f, 0f);
        [HideInInspector]public int DistanceToDock = 30;

        private bool _docked;
        public bool Docked
        {
            get
            {
                return _docked;
            }
            set
            {
                _docked = value;
                _characterObservable.DockingChange(value);
            }
        }
        public bool ReachedDock = false;

        // Start is called before the first frame update
        void Start()
        {
            start = new Vector3(transform.position.x, transform.position.y, PosZ);
            // Starting the target at the current position keeps the ship still until the first
            // click.
            Pos = new Vector3(transform.position.x, transform.position.y, PosZ);
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButton(0))
            {
                // Clicks are ignored while the ship is being pulled into the dock.
                if (Docked == false || ReachedDock == true)
                {
                    if (ReachedDock == true)
                    { PlayerLeavingDock(); }
                    RecordMousePosition();
                }
            }

            if (FreezePositionUpdate == false && Docked == false)
            { UpdatePlayerPosition(_time.DeltaTime()); }

            if (Docked == true && ReachedDock == false)
            {
                MoveshipToDock(_time.DeltaTime());
            }
        }

        public void MoveshipToDock(float time)
        {
            // The lerp factor is DockSpeed times delta time, so each frame covers that fraction of
            // the remaining gap. The target z is 0, not PosZ.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, PosZ), new Vector3(DockAtPosition.x, DockAtPosition.y, 0), DockSpeed * time);

            // Arrival compares the 2D distance, dropping z, against DistanceToDock.
            if(Vector2.Distance(transform.position, DockAtPosition) <= DistanceToDock)
            {
                Debug.Log("Reached dock!");
                ReachedDock = true;
            }
        }

        public void UpdatePlayerPosition(float time)
        {
            // With Speed 5 and a 0.02 s frame, the ship closes 10% of the remaining gap, so it
            // slows as it nears the target.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, PosZ), new Vector3(Pos.x, Pos.y, PosZ), Speed * time);
        }

        public void PlayerLeavingDock()
        {
            Docked = false;
            ReachedDock = false;
            Debug.Log("Leaving dock!");
        }

        public void RecordMousePosition()
        {
            Pos = Input.mousePosition;
            // ScreenToWorldPoint reads z as the distance from the camera, so z must be set before
            // the conversion.
            Pos.z = PosZ;
            Pos = Camera.main.ScreenToWorldPoint(Pos);
        }
    }
}    
