using UnityEngine;

/// <summary>
/// One paving vertex being dragged: its id, the position it is moved to and its handle object.
/// </summary>
public class MoveParm
{
    public string id;
    public Vector2 movePosition;
    public GameObject obj;

    public MoveParm(string id, Vector2 movePosition, GameObject obj)
    {
        this.id = id;
        this.movePosition = movePosition;
        this.obj = obj;
    }
}
