/// <summary>
/// One HTTP reply: the reply's "code" as the command, its "message", and the whole decoded reply.
/// </summary>
public class SpHttpMessage
{
	public int Command;
	public string SubCommand;
	public object JsonData;
}
