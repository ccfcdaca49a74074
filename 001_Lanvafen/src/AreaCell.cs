/*
 * Two plain holders of 2D geometry built on Unity's Vector2: one keeps an integer id with start
 * and end points, the other an integer id, one point and a string attach id, all behind unchecked
 * get/set properties.
 */
using UnityEngine;

public class AreaEdge 
{
	private int id;
	private Vector2 start;
	private Vector2 end;

	public AreaEdge()
	{

	}

	public int Id {
		get{ return id;}
		set{ id = value;}
	}

	public Vector2 Start {
		get{ return start;}
		set{ start = value;}
	}

	public Vector2 End {
		get{ return end;}
		set{ end = value;}
	}
}

public class AreaVertex {
	private string attachId;
	private int id;
	private Vector2 pos;

	public AreaVertex()
	{

	}

	public string AttachId
	{
		get{ return attachId;}
		set{ attachId = value;}
	}

	public int Id {
		get{ return id;}
		set{ id = value;}
	}
	public Vector2 Pos {
		get{ return pos;}
		set{ pos = value;}
	}
}
