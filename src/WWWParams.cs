/// <summary>
/// One field of a form posted by SpHttp.
/// </summary>
public class WWWParams
{
	public string Key;
	public string Value;

	public WWWParams(string key, string value)
	{
		Key = key;
		Value = value;
	}
}
