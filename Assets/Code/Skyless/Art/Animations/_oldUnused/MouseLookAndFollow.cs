/*
 * Each frame eases this object toward the mouse's world position and turns it so its local up axis
 * points at the cursor.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations._oldUnused
{
		public class MouseLookAndFollow : MonoBehaviour
    {
        private Transform _trans;

        public float FollowSpeed = 5f;

        private void Awake(){
            _trans = GetComponent<Transform>();
        }

        private void Update(){
            Vector3 MouPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Only x and y are kept, so the target lies at z 0.
            Vector3 newPos = new Vector3(MouPos.x, MouPos.y);

            _trans.position = Vector3.Lerp(_trans.position, newPos, Time.deltaTime * FollowSpeed);

            // Atan2 measures from +X, and subtracting 90 aligns local up instead, so a cursor
            // straight above gives 90 and a rotation of 0.
            float angle = Mathf.Atan2(newPos.y - _trans.position.y, newPos.x - _trans.position.x) * Mathf.Rad2Deg;
            _trans.rotation = Quaternion.Euler(0,0,angle - 90f);
        }
    }
}
