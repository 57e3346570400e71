/*
 * Declares the five client events, with one protected helper for each that subclasses call to
 * raise it. Each helper calls the subscribed handlers synchronously on the caller's thread, with
 * this as sender. When nothing is subscribed, it does nothing.
 */
using System;

/// <summary>
/// The events of the TCP client and helpers for subclasses to raise them.
/// </summary>
public class SpNetBase
{
	public event EventHandler<ConnEventArgs> ConnHandler;
	public event EventHandler<SendEventArgs> SendHandler;
	public event EventHandler<ReceiveEventArgs> ReceiveHandler;
	public event EventHandler<ErrorEventArgs> ErrorHandler;
	public event EventHandler<CloseEventArgs> CloseHandler;

	protected void RaiseConn(ConnEventArgs args)
	{
		// The delegate is copied first, so a handler removed on another thread between the null
		// check and the call cannot cause a null dereference.
		EventHandler<ConnEventArgs> handler = ConnHandler;
		if( handler != null ) handler(this, args);
	}

	protected void RaiseSend(SendEventArgs args)
	{
		EventHandler<SendEventArgs> handler = SendHandler;
		if( handler != null ) handler(this, args);
	}

	protected void RaiseReceive(ReceiveEventArgs args)
	{
		EventHandler<ReceiveEventArgs> handler = ReceiveHandler;
		if( handler != null ) handler(this, args);
	}

	protected void RaiseError(ErrorEventArgs args)
	{
		EventHandler<ErrorEventArgs> handler = ErrorHandler;
		if( handler != null ) handler(this, args);
	}

	protected void RaiseClose(CloseEventArgs args)
	{
		EventHandler<CloseEventArgs> handler = CloseHandler;
		if( handler != null ) handler(this, args);
	}
}
