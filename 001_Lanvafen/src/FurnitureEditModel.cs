/*
 * Lets the user move and resize the currently picked ceiling or jiaju item by dragging four
 * screen-space handles placed on the corners of its collider footprint. InitDrawingEdge reads the
 * corners, stores their world x/z in oldPosA–D and builds a RectMultiPointController with two
 * callbacks; UpdateDrawingEdgePoint re-reads them when the object or view changes, and
 * CloseDrawingEdge tears everything down. When handles move, ChangePositionCallBack maps them back
 * to world x/z, and ComparePos works out which corners stayed fixed, derives a new position and
 * local scale, and passes them to GameobjectManager.UpdateScale. oldPosA–D are the shared state:
 * each pass compares against them and then overwrites them.
 */
using UnityEngine;

public class FurnitureEditModel : Singleton<FurnitureEditModel>
{

    /// <summary>
    /// Last known world x/z of corner A (the Vector2's y holds world z). ComparePos tests each new
    /// handle against these four to tell which corners were dragged. A–B and C–D run along the
    /// object's local x, and B–C and D–A along its local y, so A/C and B/D are the diagonal pairs.
    /// </summary>
    public Vector2 oldPosA;
    public Vector2 oldPosB;
    public Vector2 oldPosC;
    public Vector2 oldPosD;

    /// <summary>
    /// Screen-space handle set; it is non-null while editing is active and calls back into
    /// ChangePositionCallBack and ShowAndHideCursor.
    /// </summary>
    public RectMultiPointController rectMultiPointController;

    /// <summary>
    /// True only while ChangePositionCallBack is running.
    /// </summary>
    public bool isDrag = false;

    /// <summary>
    /// Mirrors whether the custom resize cursor is shown in place of the system cursor.
    /// </summary>
    public bool isShowCursor = false;

    /// <summary>
    /// UI cursor created by InitDrawingEdge under uiBack; it stays hidden until the controller asks
    /// for it.
    /// </summary>
    public GameObject rectMultiCursor;



    /// <summary>
    /// 关闭拖动房间贪吃蛇角
    /// </summary>
    public void CloseDrawingEdge()
    {
        // InitDrawingEdge creates the controller and the cursor together, so one null check covers
        // both.
        if (rectMultiPointController != null)
        {
            rectMultiPointController.Destroy();
            rectMultiPointController = null;
            GameObject.Destroy(rectMultiCursor);
            rectMultiCursor = null;
        }
    }

    public void InitDrawingEdge()
    {

        // Checks the picked object first so that GetComponent is never called on null.
        BaseItemComponent item = GameobjectManager.Curpickedobj != null ? GameobjectManager.Curpickedobj.GetComponent<BaseItemComponent>() : null;
        if (GameobjectManager.Curpickedobj!=null&&item)
        {
            if (item.itemtype == ItemType.im_ceiling || item.itemtype == ItemType.im_jiaju)
            {              
                BoxCollider box = GameobjectManager.Curpickedobj.GetComponent<BoxCollider>();
                // A collider is added if absent because the handle corners come from BoxCollider
                // bounds; Unity sizes a newly added BoxCollider to the object's renderer bounds.
                if (!box)
                {
                    box = GameobjectManager.Curpickedobj.AddComponent<BoxCollider>();
                }
                               
                Vector3[] vertexPositions;
                vertexPositions = GetBoxColliderVertexPositions(box, GameobjectManager.Curpickedobj.transform.localEulerAngles);
                // GetBoxColliderVertexPositions returns all zeros unless the object's x angle is
                // about 270 degrees, so any other orientation ends setup here with no handles.
                if(vertexPositions[0]==Vector3.zero && vertexPositions[1] == Vector3.zero && vertexPositions[2] == Vector3.zero && vertexPositions[3] == Vector3.zero)
                {                    
                    return;
                }
                // Only world x and z are kept, because the footprint is edited in the ground
                // plane.
                this.oldPosA = new Vector2(vertexPositions[0].x, vertexPositions[0].z);
                this.oldPosB = new Vector2(vertexPositions[1].x, vertexPositions[1].z);
                this.oldPosC = new Vector2(vertexPositions[2].x, vertexPositions[2].z);
                this.oldPosD = new Vector2(vertexPositions[3].x, vertexPositions[3].z);
                // The handles start at the corners' screen positions under the current view
                // camera.
                rectMultiPointController = new RectMultiPointController(SwichWorldToScreenPos(vertexPositions), Singleton<UIManager>.Instance.uiBack, ChangePositionCallBack, ShowAndHideCursor);

                rectMultiCursor = GameObject.Instantiate(Resources.Load<GameObject>("Perfab/RectMultiCursor"), Singleton<UIManager>.Instance.uiBack);
                rectMultiCursor.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by the controller. While isShow is true it swaps the system cursor for the custom
    /// one. An angle of 45 turns the cursor image 45 degrees about the screen's z axis.
    /// </summary>
    private void ShowAndHideCursor(float angle, bool isShow)
    {
        rectMultiCursor.SetActive(isShow);
        Cursor.visible = !isShow;
        this.isShowCursor = isShow;
        this.rectMultiCursor.transform.localEulerAngles = new Vector3(0, 0, angle);
    }

    public void MoveRectMultiCursorByCursor()
    {
        // Reuses the cursor's own screen depth for the mouse point so that ScreenToWorldPoint
        // lands on the cursor's plane. Only x and y follow the mouse; world z is kept.
        Vector3 screen = Singleton<UIManager>.Instance.uiCamera.WorldToScreenPoint(rectMultiCursor.transform.position);
        Vector3 mouse = Input.mousePosition;
        mouse.z = screen.z;

        Vector3 target;
        target.x = Singleton<UIManager>.Instance.uiCamera.ScreenToWorldPoint(mouse).x;
        target.y = Singleton<UIManager>.Instance.uiCamera.ScreenToWorldPoint(mouse).y;
        target.z = rectMultiCursor.transform.position.z;
        rectMultiCursor.transform.position = target;
    }

    /// <summary>
    /// Re-projects the handles onto the picked object's current corners, for example after the
    /// object or the camera moved, without rebuilding the controller.
    /// </summary>
    public void UpdateDrawingEdgePoint()
    {
        if (rectMultiPointController != null && GameobjectManager.Curpickedobj!=null)
        {



            BoxCollider box = GameobjectManager.Curpickedobj.GetComponent<BoxCollider>();
            // Unlike InitDrawingEdge, this method adds no collider; without one the handles keep
            // their last positions.
            if (!box)
            {
                return;
            }
            Vector3[] vertexPositions;
            vertexPositions = GetBoxColliderVertexPositions(box, GameobjectManager.Curpickedobj.transform.localEulerAngles);
            this.oldPosA = new Vector2(vertexPositions[0].x, vertexPositions[0].z);
            this.oldPosB = new Vector2(vertexPositions[1].x, vertexPositions[1].z);
            this.oldPosC = new Vector2(vertexPositions[2].x, vertexPositions[2].z);
            this.oldPosD = new Vector2(vertexPositions[3].x, vertexPositions[3].z);
            rectMultiPointController.RefreshUI(SwichWorldToScreenPos(vertexPositions));
        }
    }


    /// <summary>
    /// ComparePos relies on GetRectPoint returning the points in the same A–D order the controller
    /// was built with.
    /// </summary>
    private void ChangePositionCallBack()
    {
        isDrag = true;
        Vector2[] posList = rectMultiPointController.GetRectPoint();

        Vector3[] posList3d = new Vector3[4];
        // Each Vector2 widens to a Vector3 with z set to 0, so the point is taken at zero depth
        // from the current view camera; only x and z of the result are used.
        posList3d[0] = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).ScreenToWorldPoint(posList[0]);
        posList3d[1] = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).ScreenToWorldPoint(posList[1]);
        posList3d[2] = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).ScreenToWorldPoint(posList[2]);
        posList3d[3] = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).ScreenToWorldPoint(posList[3]);

        Vector2 newPositionA = new Vector2(posList3d[0].x, posList3d[0].z);
        Vector2 newPositionB = new Vector2(posList3d[1].x, posList3d[1].z);
        Vector2 newPositionC = new Vector2(posList3d[2].x, posList3d[2].z);
        Vector2 newPositionD = new Vector2(posList3d[3].x, posList3d[3].z);

        ComparePos(newPositionA, newPositionB, newPositionC, newPositionD);
        isDrag = false ;
    }

    /// <summary>
    /// Decides the edit from which corners stayed put. One fixed corner means its diagonal was
    /// dragged, giving a move plus two scales. Two fixed adjacent corners mean the opposite edge
    /// was dragged, giving a move plus one scale. Any other pattern keeps the current position and
    /// scale but still records the new corners.
    /// </summary>
    public void ComparePos(Vector2 posA, Vector2 posB, Vector2 posC, Vector2 posD)
    {
        // Both values default to the current transform, so an unmatched pattern passes them
        // through unchanged.
        Vector3 gameObjectLocalScale = GameobjectManager.Curpickedobj.transform.localScale;
        Vector3 gameObjectPosition = GameobjectManager.Curpickedobj.transform.position;


        // Unity's == on Vector2 is approximate, so tiny float drift counts as unchanged. In this
        // case C is fixed and A was dragged: the B–C length rescales local y and the C–D length
        // rescales local x.
        if (posA != this.oldPosA && posB != this.oldPosB && posC == this.oldPosC && posD != this.oldPosD)
        {
            gameObjectPosition = CalculateOffect(posA, this.oldPosA, this.oldPosC);//计算位移            
            float scaleZ = CalculateScale(this.oldPosC, this.oldPosB, posB, GameobjectManager.Curpickedobj.transform.localScale.y);
            float scaleX = CalculateScale(this.oldPosC, this.oldPosD, posD, GameobjectManager.Curpickedobj.transform.localScale.x);
            gameObjectLocalScale = new Vector3(scaleX, scaleZ, GameobjectManager.Curpickedobj.transform.localScale.z);
        }
        else if (posA != this.oldPosA && posB != this.oldPosB && posC != this.oldPosC && posD == this.oldPosD)
        {
            // D fixed, B dragged: D–A rescales local y and D–C rescales local x.
            gameObjectPosition = CalculateOffect(posB, this.oldPosB, this.oldPosD);//计算位移             
            float scaleAZ = CalculateScale(oldPosD, oldPosA, posA, GameobjectManager.Curpickedobj.transform.localScale.y);
            float scaleDZ = CalculateScale(oldPosD, oldPosC, posC, GameobjectManager.Curpickedobj.transform.localScale.x);
            gameObjectLocalScale = new Vector3(scaleDZ, scaleAZ, GameobjectManager.Curpickedobj.transform.localScale.z);
        }
        else if (posA == this.oldPosA && posB != this.oldPosB && posC != this.oldPosC && posD != this.oldPosD)
        {
            // A fixed, C dragged: A–B rescales local x and A–D rescales local y.
            gameObjectPosition = CalculateOffect(posC, this.oldPosC, this.oldPosA);//计算位移             
            float scaleBX = CalculateScale(oldPosA, oldPosB, posB, GameobjectManager.Curpickedobj.transform.localScale.x);
            float scaleDZ = CalculateScale(oldPosA, oldPosD, posD, GameobjectManager.Curpickedobj.transform.localScale.y);
            gameObjectLocalScale = new Vector3(scaleBX, scaleDZ, GameobjectManager.Curpickedobj.transform.localScale.z);         
        }
        else if (posA != this.oldPosA && posB == this.oldPosB && posC != this.oldPosC && posD != this.oldPosD)
        {
            // B fixed, D dragged: B–C rescales local y and B–A rescales local x.
            gameObjectPosition = CalculateOffect(posD, this.oldPosD, this.oldPosB);//计算位移             
            float scaleCZ = CalculateScale(oldPosB, oldPosC, posC, GameobjectManager.Curpickedobj.transform.localScale.y);
            float scaleAX = CalculateScale(oldPosB, oldPosA, posA, GameobjectManager.Curpickedobj.transform.localScale.x);
            gameObjectLocalScale = new Vector3(scaleAX, scaleCZ, GameobjectManager.Curpickedobj.transform.localScale.z);
        }
        else if (posA != this.oldPosA && posB != this.oldPosB && posC == this.oldPosC && posD == this.oldPosD)
        {
            // Edge A–B moved while C and D held: only local y changes, measured from D to the new
            // A.
            gameObjectPosition = CalculateOffect(posA, this.oldPosA, this.oldPosC);//计算位移             
            float scaleAZ = CalculateScale(oldPosD, oldPosA, posA, GameobjectManager.Curpickedobj.transform.localScale.y);
            gameObjectLocalScale = new Vector3(GameobjectManager.Curpickedobj.transform.localScale.x, scaleAZ, GameobjectManager.Curpickedobj.transform.localScale.z);
        }
        else if (posA == this.oldPosA && posB != this.oldPosB && posC != this.oldPosC && posD == this.oldPosD)
        {
            // Edge B–C moved while A and D held: only local x changes, measured from A to the new
            // B.
            gameObjectPosition = CalculateOffect(posB, this.oldPosB, this.oldPosD);//计算位移             
            float scaleBX = CalculateScale(oldPosA, oldPosB, posB, GameobjectManager.Curpickedobj.transform.localScale.x);
            gameObjectLocalScale = new Vector3(scaleBX, GameobjectManager.Curpickedobj.transform.localScale.y, GameobjectManager.Curpickedobj.transform.localScale.z);
        }
        else if (posA == this.oldPosA && posB == this.oldPosB && posC != this.oldPosC && posD != this.oldPosD)
        {
            // Edge C–D moved while A and B held: only local y changes, measured from B to the new
            // C.
            gameObjectPosition = CalculateOffect(posC, this.oldPosC, this.oldPosA);//计算位移              
            float scaleCZ = CalculateScale(oldPosB, oldPosC, posC, GameobjectManager.Curpickedobj.transform.localScale.y);            
            gameObjectLocalScale = new Vector3(GameobjectManager.Curpickedobj.transform.localScale.x, scaleCZ, GameobjectManager.Curpickedobj.transform.localScale.z);
        }
        else if (posA != this.oldPosA && posB == this.oldPosB && posC == this.oldPosC && posD != this.oldPosD)
        {
            // Edge D–A moved while B and C held: only local x changes, measured from C to the new
            // D.
            gameObjectPosition = CalculateOffect(posD, this.oldPosD, this.oldPosB);//计算位移                   
            float scaleDX = CalculateScale(oldPosC, oldPosD, posD, GameobjectManager.Curpickedobj.transform.localScale.x);
            gameObjectLocalScale = new Vector3(scaleDX, GameobjectManager.Curpickedobj.transform.localScale.y, GameobjectManager.Curpickedobj.transform.localScale.z);
        }

        // The baseline is updated even when no case matched, so the next drag compares against
        // these handle positions.
        this.oldPosA = posA;
        this.oldPosB = posB;
        this.oldPosC = posC;
        this.oldPosD = posD;

        WELDAREX.Extand.GameobjectTransBehavious.Whatever = true;
        // Scale z and world y of the position always carry over from the current transform.
        GameobjectManager.Instance.UpdateScale(gameObjectLocalScale, gameObjectPosition);

    }



    /// <summary>
    /// Multiplies oldScale by the ratio of the new to the old distance from the fixed corner; both
    /// branches reduce to oldScale * newDis / oldDis. Example: the distance to B grows from 2 to 3
    /// with oldScale 1.2, so (3-2)/2 = 0.5, 0.5*1.2 = 0.6, and the result is 1.8.
    /// </summary>
    private float CalculateScale(Vector2 oldPos1,Vector2 oldPos2 ,Vector2 newPos2 ,float oldScale)
    {
        float oldDis;
        oldDis = Vector2.Distance(oldPos1, oldPos2);
        float newDis;
        newDis = Vector2.Distance(oldPos1, newPos2);
        float scale;
        if (newDis > oldDis)
        {
            scale = (newDis - oldDis) / oldDis;
            scale = scale * oldScale;
            scale = oldScale + scale;
        }
        else
        {
            scale = (oldDis - newDis) / oldDis;
            scale = scale * oldScale;
            scale = oldScale - scale;
        }
        return scale;
    }


    /// <summary>
    /// Shifts the current position by half the dragged corner's x and z motion, because the centre
    /// moves half as far when the diagonal corner is fixed. Example: a corner moving from (2, 1) to
    /// (3, 0.4) gives +0.5 in x and -0.3 in z. The Vector2's y here is world z; world y is kept.
    /// </summary>
    private Vector3 CalculateOffect(Vector2 newPos, Vector2 oldPos, Vector2 diagonalPos)
    {
        Vector3 gameObjectPosition;
        float moveDisX = Vector2.Distance(new Vector2(newPos.x, 0), new Vector2(oldPos.x, 0)) / 2;
        float moveDisZ = Vector2.Distance(new Vector2(0, newPos.y), new Vector2(0, oldPos.y)) / 2;
        // Equal coordinates take the else branch with a zero distance, so nothing moves on that
        // axis.
        if (newPos.x > oldPos.x)
        {
            gameObjectPosition = new Vector3(GameobjectManager.Curpickedobj.transform.position.x + (moveDisX), GameobjectManager.Curpickedobj.transform.position.y, GameobjectManager.Curpickedobj.transform.position.z);
        }
        else
        {
            gameObjectPosition = new Vector3(GameobjectManager.Curpickedobj.transform.position.x - (moveDisX), GameobjectManager.Curpickedobj.transform.position.y, GameobjectManager.Curpickedobj.transform.position.z);
        }
        if (newPos.y > oldPos.y)
        {
            gameObjectPosition = new Vector3(gameObjectPosition.x, gameObjectPosition.y, gameObjectPosition.z + (moveDisZ));
        }
        else
        {
            gameObjectPosition = new Vector3(gameObjectPosition.x, gameObjectPosition.y, gameObjectPosition.z - (moveDisZ));
        }
        return gameObjectPosition;
    }

    /// <summary>
    /// Projects the first four world points with the current view camera and drops depth, giving
    /// screen pixel positions for the handles.
    /// </summary>
    private Vector2[] SwichWorldToScreenPos(Vector3[] vector3s)
    {
        Vector3[] targetVectors = new Vector3[4];
        targetVectors[0] = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).WorldToScreenPoint(vector3s[0]);
        targetVectors[1] = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).WorldToScreenPoint(vector3s[1]);
        targetVectors[2] = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).WorldToScreenPoint(vector3s[2]);
        targetVectors[3] = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).WorldToScreenPoint(vector3s[3]);
        Vector2[] posList = new Vector2[4];
        posList[0] = new Vector2(targetVectors[0].x, targetVectors[0].y);
        posList[1] = new Vector2(targetVectors[1].x, targetVectors[1].y);
        posList[2] = new Vector2(targetVectors[2].x, targetVectors[2].y);
        posList[3] = new Vector2(targetVectors[3].x, targetVectors[3].y);

        return posList;
    }

    /// <summary>
    /// Computes all eight collider corners in world space with TransformPoint, so centre, size,
    /// rotation and scale all apply. It returns four of them only when the x angle is strictly
    /// between 269 and 271; otherwise all four entries stay Vector3.zero. The returned order A, B,
    /// C, D is local (-x,+y,-z), (+x,+y,-z), (+x,-y,-z), (-x,-y,-z), which is the local -z face.
    /// </summary>
    private Vector3[] GetBoxColliderVertexPositions(BoxCollider boxcollider, Vector3 localRotation)
    {
        var vertexPositions = new Vector3[8];
        var vertexPositionsReturn = new Vector3[4];
        vertexPositions[0] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(-boxcollider.size.x, -boxcollider.size.y, -boxcollider.size.z) * 0.5f);
        vertexPositions[1] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(boxcollider.size.x, -boxcollider.size.y, -boxcollider.size.z) * 0.5f);
        vertexPositions[2] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(boxcollider.size.x, -boxcollider.size.y, boxcollider.size.z) * 0.5f);
        vertexPositions[3] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(-boxcollider.size.x, -boxcollider.size.y, boxcollider.size.z) * 0.5f);
        vertexPositions[4] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(-boxcollider.size.x, boxcollider.size.y, -boxcollider.size.z) * 0.5f);
        vertexPositions[5] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(boxcollider.size.x, boxcollider.size.y, -boxcollider.size.z) * 0.5f);
        vertexPositions[6] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(boxcollider.size.x, boxcollider.size.y, boxcollider.size.z) * 0.5f);
        vertexPositions[7] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(-boxcollider.size.x, boxcollider.size.y, boxcollider.size.z) * 0.5f);
        // When the object's only rotation, parents included, is 270 degrees about x, local -z
        // points down and local y runs along world z. This is why ComparePos maps changes in world
        // depth to the local y scale.
        if (localRotation.x > 269 && localRotation.x < 271)
        {
            vertexPositionsReturn[0] = vertexPositions[4];
            vertexPositionsReturn[1] = vertexPositions[5];
            vertexPositionsReturn[2] = vertexPositions[1];
            vertexPositionsReturn[3] = vertexPositions[0];
        }
        return vertexPositionsReturn;
    }
}
