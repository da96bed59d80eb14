/*
 * Each LateUpdate clamps angle to min..max and applies it as the turret's local z rotation.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour
{
    public GameObject turret;
    public int angle;
    public int min = -15;
    public int max = 30;
    
    private void LateUpdate() {
        angle = Mathf.Clamp (angle, min, max);
        turret.transform.localEulerAngles = new Vector3(0,0,angle);
    }
}
