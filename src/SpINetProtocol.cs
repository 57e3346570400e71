using System;

/// <summary>
/// A handler for TCP packages, registered with SpTcpProtocolMgr for one command.
/// </summary>
public interface SpINetProtocol
{
	int TcpCommand { get; }

	void TcpProcess(NetPackage message);
}
