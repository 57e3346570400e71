/*
 * Builds a single root object that finds or creates the framework's service components as children
 * and exposes them through the static m_Inst. Awake sets up the bundle, TCP, HTTP and view
 * services in that order. Start then waits for the system config to be read before it applies the
 * frame rate and the optional FPS display. HTTP results become SpHttpMessage objects that are sent
 * to SpHttpProtocolMgr, and the TCP connection is closed on quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpGlobal : MonoBehaviour
{
	public static SpGlobal m_Inst;
	
	private Transform m_transform;

	[HideInInspector]
	public SpSystemConfig m_systemConfig;
	[HideInInspector]
	public SpFps m_Fps;

	[HideInInspector]
	public SpHttp m_Http;
	[HideInInspector]
	public SpNetManager m_Tcp;
	[HideInInspector]
	public SpTcpProtocolMgr m_TcpProtocols;

	[HideInInspector]
	public SpBundleMgr m_bundleMgr;
	[HideInInspector]
	public SpViewMgr m_viewMgr;

	void Awake()
	{
		// m_Inst is assigned first so that other code can reach the services through it. A second
		// SpGlobal would overwrite the reference.
		m_Inst = this;
		m_transform = transform;

		InitCore ();
		InitUiSystem ();

		// Keeps this object across scene loads, and with it the child objects that hold the
		// services.
		DontDestroyOnLoad (this);
	}
	
	IEnumerator Start()
	{
		yield return StartCoroutine(InitConfig());
	}
	
	void Update()
	{}
	#region 加载游戏系统配置，设置颜色和帧率，是否显示fps。
	IEnumerator InitConfig()
	{
		m_systemConfig = CreateComponent<SpSystemConfig>();
		// The target frame rate and the FPS display are applied only after Reader finishes, so the
		// first frames run with the engine defaults.
		yield return StartCoroutine(m_systemConfig.Reader());
		Application.targetFrameRate = m_systemConfig.FrameRate;
		if( m_systemConfig.IsFps )
		{
			m_Fps = CreateComponent<SpFps>();
		}
	}
	#endregion
	
	#region 开发支架核心
	private void InitCore()
	{
		InitBundle ();
		InitTcp ();
		InitHttp ();
	}
	#endregion

	#region 开发支架UI系统
	private void InitUiSystem()
	{
		m_viewMgr = CreateComponent<SpViewMgr> ();
	}
	#endregion

	#region BundleMgr
	private void InitBundle()
	{
		m_bundleMgr = CreateComponent<SpBundleMgr> ();
		// With SERVER set here, downCacheing calls coming through this manager download bundles
		// instead of using Resources, unless path_type is changed later.
		m_bundleMgr.path_type = SP_PATH_TYPE.SERVER;
	}
	#endregion

	#region TCP&IP
	private void InitTcp()
	{
		m_Tcp = CreateComponent<SpNetManager>();
		m_TcpProtocols = CreateComponent<SpTcpProtocolMgr>();
	}
	
	private void TcpTest()
	{
	}
	#endregion

	#region Http 通信
	private void InitHttp()
	{
		m_Http=CreateComponent<SpHttp>();
		// All three HTTP outcomes are wired to this object once, before any request is made.
		m_Http.SetPostSucessDelegate (OnSucessDelegate);
		m_Http.SetPostErrorDelegate (OnErrorDelegate);
		m_Http.SetPostProgressDelegate (OnProgressDelegate);
	}
	
	/// <summary>
	/// Any code in the JSON replies becomes the HTTP command. It throws if the JSON lacks the code
	/// or message keys, or if code is not an integer; data may be left out.
	/// </summary>
	private void OnSucessDelegate (UnityEngine.Object sender, string JsonData)
	{
		if (string.IsNullOrEmpty (JsonData)) {
			Debug.Log ("OnSucessDelegate IsNullOrEmpty");
			return;
		}
		
		Debug.Log ("OnSucessDelegate " + JsonData);
		// The result is cast to a dictionary, so a reply whose top level is not a JSON object
		// throws at this line.
		Dictionary<string, object> dicJson = (Dictionary<string, object>)SpJson.Deserialize (JsonData.Trim ());
		Debug.Log ("code： " + dicJson ["code"]);
		Debug.Log ("message： " + dicJson ["message"]);
		Debug.Log ("data： " + (dicJson.ContainsKey ("data") ? dicJson ["data"] : null));
		SpHttpMessage message = new SpHttpMessage ();
		// For example, the reply {"code": 200, "message": "ok"} gives Command 200 and SubCommand
		// "ok", and the whole dictionary is passed along as JsonData.
		message.Command = int.Parse (dicJson ["code"].ToString ());
		message.SubCommand = dicJson ["message"].ToString ();
		message.JsonData = dicJson;
		SpHttpProtocolMgr.Process (message);
	}
	
	private void OnErrorDelegate (UnityEngine.Object sender, string error)
	{	Debug.Log ("HttpError>> " + error);
		SpHttpMessage message = new SpHttpMessage ();
		// Every transport error is reported as command 1001 with no data, so whatever is
		// registered for 1001 receives all failures.
		message.Command = 1001;
		message.SubCommand = "1001";
		message.JsonData = null;
		SpHttpProtocolMgr.Process (message);
	}
	
	private void OnProgressDelegate (object sender, float progress)
	{
		Debug.Log ("HttpLoading>> " + progress);
	}
	#endregion

	/// <summary>
	/// GetComponentInChildren also searches this object, so an existing T is reused. Only when none
	/// is found is a child GameObject named after the type created, and T is added to it.
	/// </summary>
	private T CreateComponent<T>() where T: Component 
	{
		T t = GetComponentInChildren<T>();
		if( t == null )
		{
			GameObject go = new GameObject(typeof(T).Name);
			t = go.AddComponent<T>();
			go.transform.parent = m_transform;
		}
		return t;
	}
	
	void OnApplicationQuit()
	{
		// m_Tcp is assigned in Awake, so it is already set when the application quits.
		m_Tcp.Close();
	}
}
