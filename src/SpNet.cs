using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// TCP client over a Socket. A background thread connects and then reads into a buffer. Its
/// events are queued and raised by Loop on the caller's (main) thread, so handlers may touch game
/// objects; Send and Close raise theirs at once on the calling thread.
/// </summary>
public class SpNet : SpNetBase, INet
{
	private readonly object mLock = new object();
	private readonly Queue<Action> mEvents = new Queue<Action>();
	private Socket mSocket;
	private byte[] mBuffer = new byte[4096];
	private int mCount;
	// Only read and written on the main thread.
	private bool mConnected;

	public void Init()
	{
		Swap(null);
		mConnected = false;
	}

	/// <summary>
	/// Returns at once; ConnHandler or ErrorHandler follows from a later Loop.
	/// </summary>
	public void Connect(string ipaddress, int port)
	{
		Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		Swap(socket);
		mConnected = false;
		Thread thread = new Thread(() => Run(socket, ipaddress, port));
		thread.IsBackground = true;
		thread.Start();
	}

	public NetPackage Loop()
	{
		while( true )
		{
			Action next = null;
			lock( mLock )
			{
				if( mEvents.Count > 0 ) next = mEvents.Dequeue();
			}
			if( next == null ) break;
			next();
		}

		NetPackage package = null;
		lock( mLock )
		{
			int used;
			package = NetPackage.FromBytes(mBuffer, mCount, out used);
			mCount -= used;
			Buffer.BlockCopy(mBuffer, used, mBuffer, 0, mCount);
		}
		return package;
	}

	public void Send(byte[] buffer)
	{
		if( !mConnected )
		{
			RaiseError(new ErrorEventArgs(new SocketException((int)SocketError.NotConnected)));
			return;
		}
		try
		{
			mSocket.Send(buffer);
		}
		catch( SocketException e )
		{
			mConnected = false;
			RaiseError(new ErrorEventArgs(e));
			return;
		}
		RaiseSend(new SendEventArgs());
	}

	/// <summary>
	/// Raises CloseHandler even when there was no connection.
	/// </summary>
	public void Close()
	{
		Swap(null);
		mConnected = false;
		RaiseClose(new CloseEventArgs());
	}

	public bool Connected
	{
		get { return mConnected; }
	}

	/// <summary>
	/// Makes socket the current one and closes the old one; what was received or queued for the
	/// old one is dropped.
	/// </summary>
	private void Swap(Socket socket)
	{
		Socket old;
		lock( mLock )
		{
			old = mSocket;
			mSocket = socket;
			mCount = 0;
			mEvents.Clear();
		}
		if( old != null )
		{
			// Without Shutdown, closing while the read thread waits resets the connection (Linux)
			// and the peer sees an error instead of an orderly close.
			try { old.Shutdown(SocketShutdown.Both); } catch( SocketException ) { }
			old.Close();
		}
	}

	/// <summary>
	/// Queues an event unless socket is no longer the current one.
	/// </summary>
	private void Post(Socket socket, Action action)
	{
		lock( mLock )
		{
			if( mSocket == socket ) mEvents.Enqueue(action);
		}
	}

	/// <summary>
	/// The background thread: connect, then read until the connection ends.
	/// </summary>
	private void Run(Socket socket, string ipaddress, int port)
	{
		try
		{
			socket.Connect(ipaddress, port);
			Post(socket, () => { mConnected = true; RaiseConn(new ConnEventArgs()); });

			byte[] chunk = new byte[4096];
			while( true )
			{
				int read = socket.Receive(chunk);
				if( read <= 0 )
				{
					Post(socket, () => { mConnected = false; RaiseClose(new CloseEventArgs()); });
					return;
				}
				lock( mLock )
				{
					if( mSocket != socket ) return;
					if( mCount + read > mBuffer.Length )
					{
						Array.Resize(ref mBuffer, Math.Max(mBuffer.Length * 2, mCount + read));
					}
					Buffer.BlockCopy(chunk, 0, mBuffer, mCount, read);
					mCount += read;
					mEvents.Enqueue(() => RaiseReceive(new ReceiveEventArgs()));
				}
			}
		}
		catch( Exception e )
		{
			// After Close or a new Connect this socket is no longer current and the error is dropped.
			SocketException error = e as SocketException;
			if( error == null ) error = new SocketException((int)SocketError.SocketError, e.Message);
			Post(socket, () => { mConnected = false; RaiseError(new ErrorEventArgs(error)); });
		}
	}
}
