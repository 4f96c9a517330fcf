/*
 * Each frame turns this object to face directly away from the target, using the local positions of
 * both.
 */
using UnityEngine;

public class RearLookAt : MonoBehaviour {
    public Transform target;
 
    // Update is called once per frame
    void Update () {
        Vector3 relativePos = transform.localPosition - target.localPosition;
        Quaternion rotation = Quaternion.LookRotation(relativePos);
        transform.localRotation = rotation;
    }
}
