using System.Collections.Generic;
using House.Wall;
using UnityEngine;

class AKeyDecorate
{
	Room room;
	bool DoorObscured = false;
	int minoverlaptime = 0;
	float minoverlap = 0;
	float curminoverlap = 1000;
	public AKeyDecorate(){}

	public AKeyDecorate(Room rm){
		room = rm;	
	}

	/// <summary>
	/// Rotates the decoration up to four times looking for a layout that does not block a door,
	/// recording the rotation with the least summed overlap. If every rotation blocks, it resets
	/// the angle, rotates back to the best recorded step, and pushes items off the doors.
	/// </summary>
	public void AKeyObscuredProc(int rotatetimes)
    {
		DoorBeObscured();//门口遮挡
		if(rotatetimes>3)
		{
			rotatetimes = 0;
			room.decorateplan.decorateangle = 0;

			if (DoorObscured)//门口遮挡
			{
				// minoverlaptime counts rotations from 1, so one less rotation from angle zero
				// restores that layout; its items are then pushed off the doors.
				for (int i = 0; i < minoverlaptime - 1; i++)
					room.decorateplan.DecorateRotate();
				AvoidDoor();
			}
			curminoverlap = 1000;
			minoverlaptime = 0;
			return;
		}

        if (DoorObscured)//门口遮挡
        {
            rotatetimes++;
            DoorObscured = false;
			if (minoverlap<curminoverlap)
			{
				curminoverlap = minoverlap;
				minoverlaptime = rotatetimes;
			}
			room.decorateplan.DecorateRotate();
            AKeyObscuredProc(rotatetimes);
        }
        else
        {
            rotatetimes = 0;
            room.decorateplan.decorateangle = 0;
			curminoverlap = 1000;
			minoverlaptime = 0;
        }
    }

    void DoorBeObscured()//门口障碍物检测
    {
		// Reset before the summing pass so the total and the flag hold only the current rotation.
		minoverlap = 0;
		DoorObscured = false;
        foreach (DecorateItem item in room.decorateplan.decorateitems)//循环所有摆放物
        {
			DoorBeObscured(item, item.itemgameobj.transform.position);
        }
    }

	Area DoorBeObscured(DecorateItem item, Vector3 pos)//门口障碍物检测
    {
		if(!(item is IBoundsArea))
			return null;

		((IBoundsArea)item).InitBounds(pos);
		Area _doorarea;
		if (IsInDoorArea(((IBoundsArea)item).area, out _doorarea))
		{
			DoorObscured = true;
			float OverArea = AABB1(((IBoundsArea)item).area, _doorarea);
			minoverlap += OverArea;
			return _doorarea;
		}
		return null;
    }

    #region 门口障碍物检测

    /// <summary>
    /// 门口障碍物检测
    /// </summary>
    /// <returns><c>true</c> if is in door area the specified itemarea _doorarea; otherwise, <c>false</c>.</returns>
    /// <param name="itemarea">Itemarea.</param>
    /// <param name="_doorarea">Doorarea.</param>
    bool IsInDoorArea(Area itemarea, out Area _doorarea)//门口障碍物检测
	{
		_doorarea = new Area();
        foreach (WallFace wf in room.WallFaces)
		{
			House.Wall.WinDoorWall wall = ((House.Wall.WinDoorWall)wf.ownwall);
			List<House.Wall.DoorWay> doors;
			room.decorateplan.GetDoors(wall, out doors);
            if (DoorAreaDetection1(doors, wf.Normal, itemarea, out _doorarea))
            {
                return true;
            }
        }
		return false;
	}

	bool DoorAreaDetection1(List<House.Wall.DoorWay> doors, Vector3 normal, Area itemarea, out Area _doorarea)//门口障碍物检测
	{
        _doorarea = new Area();
        foreach (DoorWay doorWay in doors)//doorWay是所有门，判断该物体是否与任意门重合
		{
            // Only door types before Casement get a clearance zone.
            if (doorWay.doortype >= DoorType.Casement) continue;
            // The zone is a square of door width, centred half a width out from the door along the
            // wall-face normal.
            var pos = doorWay.doorpos + normal * (doorWay.doorwidth * 0.5f);
            var _door = new Area(pos, doorWay.doorwidth, doorWay.doorwidth, 0);
            if (AABB(_door, itemarea))
			{
                _doorarea = _door;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 门口遮挡物处理
    /// </summary>
    void AvoidDoor()
    {
        foreach (DecorateItem item in room.decorateplan.decorateitems)//一个摆放物是否碰撞到门的投影
        {
            if(!(item is IBoundsArea))
				continue;
            Vector3 pos = item.itemgameobj.transform.position;
			Area _doorarea = DoorBeObscured(item, pos);
			if(_doorarea!=null)
				item.itemgameobj.transform.position = GetInsideops(pos, _doorarea, ((IBoundsArea)item).area);
        }
    }

    /// <summary>
    /// Moves an item that overlaps the door zone to the nearest zone edge on x, on z, or on both at
    /// exactly 45 degrees, so the item's edge touches the zone.
    /// </summary>
    Vector3 GetInsideops(Vector3 pos, Area area1, Area area2)
    {
        var ppos = pos - area1._center;
        var ppos1 = ExtVector3.Abs(ppos) - area2._size * 0.5f;
        var wh = (area1._size + area2._size) * 0.5f;
        if (ppos1.x < area1._size.x * 0.5f && ppos1.z < area1._size.z * 0.5f)
        {
            float temp = Vector3.Angle(ppos, Vector3.right);
            if (temp == 45 || temp == 135)
            {
                if (ppos.x > 0)
                {
                    ppos.x = wh.x;
                }
                else
                {
                    ppos.x = -wh.x;
                }

                if (ppos.z > 0)
                {
                    ppos.z = wh.z;
                }
                else
                {
                    ppos.z = -wh.z;
                }
            }
            else if (temp < 45 || temp > 135)
            {
                if (ppos.x > 0)
                {
                    ppos.x = wh.x;
                }
                else
                {
                    ppos.x = -wh.x;
                }
            }
            else
            {
                if (ppos.z > 0)
                {
                    ppos.z = wh.z;
                }
                else
                {
                    ppos.z = -wh.z;
                }
            }
        }

        return ppos + area1._center;
    }
	bool AABB(Area area1, Area area2)
	{
        var diff = area2._center - area1._center;
        float xw = (area1._width + area2._width) * 0.5f;
        float yh = (area1._height + area2._height) * 0.5f;
		if (Mathf.Abs(diff.x) < xw && Mathf.Abs(diff.z) < yh)
			return true;
		return false;
	}
	float AABB1(Area area1, Area area2)
	{
		Vector3 diff = area2._center - area1._center;
		float xw = (area1._width + area2._width) * 0.5f;
		float zh = (area1._height + area2._height) * 0.5f;
		if (Mathf.Abs(diff.x) < xw && Mathf.Abs(diff.z) < zh)
			return (xw - Mathf.Abs(diff.x)) * 0.5f * (zh - Mathf.Abs(diff.z))*0.5f;
		return 0;
	}
    #endregion

}
