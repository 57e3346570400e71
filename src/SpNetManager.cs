/*
 * Wraps one SpNet connection. It subscribes to the connection's events once, polls the connection
 * on every physics step and passes each package it receives to the TCP protocol manager on
 * SpGlobal. Conn starts a connection and can store a callback that runs once, on the next
 * successful connect event.
 */
using UnityEngine;
using System;

public class SpNetManager :MonoBehaviour
{
	private INet mNet;
	private Action mConnSucessCallBack;

	void Awake()
	{
		Init ();
	}

	void Init()
	{
		// The casts require that SpNet derives from SpNetBase. Conn reuses this same object
		// through Init, so these subscriptions are made only once.
		mNet = new SpNet ();
		(mNet as SpNetBase).ConnHandler += HandlerConn;
		(mNet as SpNetBase).SendHandler += HandlerSend;
		(mNet as SpNetBase).ReceiveHandler += HandlerReceive;
		(mNet as SpNetBase).ErrorHandler += HandlerError;
		(mNet as SpNetBase).CloseHandler += HandlerClose;
	}

	void FixedUpdate()
	{
		// Loop is called once per FixedUpdate and at most one package is handled per call, so
		// incoming packages are handled at the fixed time step rate.
		NetPackage package = mNet.Loop ();
		if( package != null ){
			SpGlobal.m_Inst.m_TcpProtocols.Process(package);
		}
	}

	#region function
	public void Send( byte[] buffer ){
		mNet.Send (buffer);
	}

	public void Conn( string ipaddress,int port ){
		mNet.Init ();
		mNet.Connect (ipaddress, port);
	}
	
	public void Conn( string ipaddress,int port,Action action ){
		mConnSucessCallBack = action;
		mNet.Init ();
		mNet.Connect (ipaddress, port);
	}

	public void Close(){
		mNet.Close ();
	}
	#endregion

	#region interface
	private void HandlerConn(object sender, ConnEventArgs args)
	{
		// The connect event's arguments are not read here; the Connected state at that moment
		// decides success or error.
		if (Connected) {
				OnConnSucess ();
		} else {
				OnConnError ();
		}
	}
	
	private void HandlerSend(object sender, SendEventArgs args)
	{
	}
	
	private void HandlerReceive(object sender, ReceiveEventArgs args)
	{		
	}
	
	private void HandlerError(object sender, ErrorEventArgs args)
	{		
		Debug.LogError ("Net Error :Mesage:" + args.exception.Message+" Code:"+args.exception.ErrorCode);
	}
	
	private void HandlerClose(object sender, CloseEventArgs args)
	{		
	}
	
	#endregion
	
	#region
	private void OnConnSucess()
	{
		// The callback is cleared after it runs, so it fires once. The two-argument Conn leaves a
		// callback that has not run yet in place.
		if( mConnSucessCallBack != null ){
			mConnSucessCallBack();
			mConnSucessCallBack=null;
		}
	}
	
	private void OnConnError()
	{
	}
	#endregion
	
	#region Get && Set
	public Boolean Connected {
		get {
			return (mNet != null && mNet.Connected);
		}
	}
	
	#endregion
}
