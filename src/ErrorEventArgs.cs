using System;
using System.Net.Sockets;

/// <summary>
/// Raised when connecting, sending or receiving fails.
/// </summary>
public class ErrorEventArgs : EventArgs
{
	public SocketException exception;

	public ErrorEventArgs(SocketException exception)
	{
		this.exception = exception;
	}
}
