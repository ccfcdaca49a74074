/*
 * Moves the roaming camera to the scene's StartingPoint object after the first frame ends. Each
 * frame it then casts a 2-unit ray from the main camera against layer mask 4 and plays the
 * Animation on whatever it hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SampleRoomView : ViewPresenter
{
    public SampleRoomView()
    {

    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        GameObject startingPoint = GameObject.Find("StartingPoint");
        if (startingPoint)
        {
            RoamingViewBehaviour camBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.SampleRoomView) as RoamingViewBehaviour;
            camBehaviour.SetStartingPoint(startingPoint.transform.position, startingPoint.transform.eulerAngles);
        }
    }

    RaycastHit hit;
    void Update()
    {
        if(Camera.main && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, 2f, 4))
        {
            Animation anim = hit.transform.GetComponent<Animation>();
            if(anim)
            {
                // The hit object moves to layer 0, which mask 4 does not include. Later rays skip
                // it, so its clip is not restarted every frame.
                hit.transform.gameObject.layer = 0;
                anim.Play();
            }
        }
    }
}
