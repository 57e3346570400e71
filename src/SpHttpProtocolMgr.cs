/*
 * Routes HTTP messages to handlers by command number, through a static table shared by every
 * caller.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SpHttpProtocolMgr
{
	private static Dictionary<int, List<SpIHttpProtocol>> m_HttpProtocols = new Dictionary<int, List<SpIHttpProtocol>>();

	public static void Register(SpIHttpProtocol protocol)
	{
		if( protocol == null )
		{
			return;
		}
		// Registering replaces rather than adds. For each command the protocol lists, the old
		// handler list is cleared and removed, so the last protocol registered for a command is
		// the only one that runs.
		for(int i = 0; i < protocol.HttpCommand.Length; i++)
		{
			if( m_HttpProtocols.ContainsKey(protocol.HttpCommand[i]) )
			{
				List<SpIHttpProtocol> list = m_HttpProtocols[protocol.HttpCommand[i]];
				list.Clear ();
				m_HttpProtocols.Remove(protocol.HttpCommand[i]);
			}

			List<SpIHttpProtocol> tempList = new List<SpIHttpProtocol>();
			tempList.Add(protocol);
			m_HttpProtocols.Add(protocol.HttpCommand[i], tempList);
		}
	}

	public static List<SpIHttpProtocol> GetProtocol(int iHttpCommand)
	{
		if( m_HttpProtocols.ContainsKey(iHttpCommand) )
		{
			return m_HttpProtocols[iHttpCommand];
		}
		return null;
	}

	/// <summary>
	/// A message whose command has no registered handler is dropped with nothing logged.
	/// </summary>
	public static void Process(SpHttpMessage message)
	{
		List<SpIHttpProtocol> list = GetProtocol(message.Command);
		if( list != null && list.Count > 0 )
		{
			for(int i = 0; i < list.Count; i++)
			{
				list[i].HttpProcess(message);
			}
		}
	}
}
