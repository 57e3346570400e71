/*
 * Keeps a table that maps TCP main command numbers to lists of handlers, and calls each handler
 * for a command, in the order they were registered, when a package arrives. The table is created
 * in Awake, so Register and Process must not run before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpTcpProtocolMgr : MonoBehaviour
{
	private Dictionary<int, List<SpINetProtocol>> m_TcpProtocols;

	//---------------------------------------------------------------------------
	void Awake()
	{
		m_TcpProtocols = new Dictionary<int, List<SpINetProtocol>>();
	}
	//---------------------------------------------------------------------------
	void Start()
	{
		
	}
	//---------------------------------------------------------------------------
	public void Register(SpINetProtocol protocol)
	{
		if( protocol == null )
		{
			return;
		}
		
		// Registering appends here: several handlers can share one command, and registering the
		// same object twice makes it run twice for each package.
		if( m_TcpProtocols.ContainsKey(protocol.TcpCommand) )
		{
			List<SpINetProtocol> list= m_TcpProtocols[protocol.TcpCommand];
			list.Add(protocol);
		}
		else
		{
			List<SpINetProtocol> _list=new List<SpINetProtocol>();
			_list.Add(protocol);
			m_TcpProtocols.Add(protocol.TcpCommand, _list);
		}
	}
	//---------------------------------------------------------------------------
	protected List<SpINetProtocol> GetProtocol(int iTcpCommand)
	{
		if( m_TcpProtocols.ContainsKey(iTcpCommand) )
		{
			return m_TcpProtocols[iTcpCommand];
		}
		return null;
	}
	//---------------------------------------------------------------------------
	public void Process(NetPackage message)
	{
		// Packages are matched on mainCode alone, and a code with no handlers is ignored.
		List<SpINetProtocol> list = GetProtocol(message.mainCode);
		if( list != null && list.Count > 0 )
		{
			for(int i = 0; i < list.Count; i++)
			{
				list[i].TcpProcess(message);
			}
		}
	}
}
