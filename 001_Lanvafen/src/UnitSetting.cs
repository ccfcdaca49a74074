using UnityEngine;

/// <summary>
/// Defined some units and factors to use in input fields
/// </summary>
public class UnitSetting
{
	/// <summary>
	/// Name, unit text, scale factor and format string used together by input fields.
	/// </summary>
	private string name;
	public string Name
	{
		set { name = value; }
		get { return name; }
	}
	
	private string unit;
	public string Unit
	{
		set { unit = value; }
		get { return unit; }
	}
	
	/// <summary>
	/// Defaults to zero when never set.
	/// </summary>
	private float factor;
	public float Factor
	{
		set { factor = value; }
		get { return factor; }
	}
	
	private string format;
	public string Format
	{
		set { format = value; }
		get { return format; }
	}
	
}
