/*
 * Registers the sample-room screen's UI type, layer and depth, and adds no behaviour of its own.
 */
using UnityEngine;

public class SampleRoomController : UIController
{
    public SampleRoomController() : base(UIType.SampleRoomView, UILayer.Forward, UIDepth.Forward)
    {

    }
}
