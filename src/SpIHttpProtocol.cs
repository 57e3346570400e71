/// <summary>
/// A handler of HTTP replies, registered with SpHttpProtocolMgr for the commands it lists.
/// </summary>
public interface SpIHttpProtocol
{
	int[] HttpCommand { get; }
	void HttpProcess(SpHttpMessage message);
}
