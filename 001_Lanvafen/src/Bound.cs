/*
 * Plain holder for a box centre and size, filled in by EncircleFrame.GetBound.
 */
using UnityEngine;

public class Bound
{

    public Vector3 boundpos;
    public Vector3 boundsize;

}
