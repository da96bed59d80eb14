/*
 * Points an on-screen marker from the enemy toward the player and eases the animator's
 * WrathPercent float toward the last value given to SetFillAmmount. The object destroys itself
 * once either transform is missing.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class WrathNotificationPresenter:MonoBehaviour
    {
        public Transform PlayerTransform;
        public Transform EnemyTransform;
        public Animator Animator;
        float TargetPercent;

        public void SetFillAmmount(float percent)
        {
            TargetPercent = percent;
        }

        public void Update()
        {
            if(PlayerTransform == null || EnemyTransform == null)
            {
                if(gameObject != null && gameObject.transform != null)
                    Destroy(gameObject);
            }
            else
            {
                //Lerp bar
                Animator.SetFloat("WrathPercent",Mathf.Lerp(Animator.GetFloat("WrathPercent"), TargetPercent, Time.deltaTime * 2f));

                //Rotate towards player
                Vector2 dir = (PlayerTransform.position - EnemyTransform.position);
                // Atan2 gives the direction in radians. Adding 90 degrees turns it into a Z
                // rotation, e.g. a player directly to the right gives 0 radians and a Z angle of
                // 90.
                float angle = Mathf.Atan2(dir.y, dir.x);
                transform.eulerAngles = new Vector3(0, 0, (angle * Mathf.Rad2Deg) + 90);
            }
        }
    }
}
