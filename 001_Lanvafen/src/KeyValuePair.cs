/// <summary>
/// Mutable string pair whose Key and Value are set through the constructor or the properties.
/// </summary>
public class KeyValuePair
{
	public KeyValuePair()
	{
	}

	public KeyValuePair(string key, string value)
	{
		this.Key = key;
		this.Value = value;
	}

	public string Key { get; set; }

	public string Value { get; set; }
}
