/*
 * Marks this object as the VR headset and gives it a small kinematic trigger. While it overlaps a
 * non-player object named "bk", each physics step moves rootObj back along the horizontal part of
 * a 0.2-length camera forward vector.
 */
using UnityEngine;

public class HeadsetCollision : MonoBehaviour
{
    public GameObject rootObj;

    protected void Start()
    {
        VRTK.VRTK_PlayerObject.SetPlayerObject(gameObject, VRTK.VRTK_PlayerObject.ObjectTypes.Headset);
        BoxCollider headSetCollider = gameObject.AddComponent<BoxCollider>();
        headSetCollider.isTrigger = true;
        headSetCollider.size = new Vector3(0.2f, 0.2f, 0.2f);
        Rigidbody headSetRigidbody = gameObject.AddComponent<Rigidbody>();
        headSetRigidbody.isKinematic = true;
        headSetRigidbody.useGravity = false;
    }

    private void OnTriggerStay(Collider collider)
    {
        if (ValidTarget(collider.transform))
        {
            Vector3 camForward = Camera.main.transform.forward.normalized * 0.2f;
            camForward.y = 0;
            rootObj.transform.position = rootObj.transform.position - camForward;
        }
    }

    private bool ValidTarget(Transform target)
    {
        return target && !target.GetComponent<VRTK.VRTK_PlayerObject>() && target.name == "bk";
    }
}
