/*
 * Tests that start the framework's SpGlobal in a fresh engine and drive its TCP client, HTTP
 * handlers, bundle loader, view manager, profile upload and small tools. Each networked test uses
 * real loopback sockets: a TcpListener plays the peer, or Web serves a zip bundle or a JSON reply
 * over HttpListener. Until alternates Player.Frame with short sleeps, so background network
 * threads and per-frame dispatch both get time before a condition is asserted. Most tests end by
 * checking that TestHost.TakeLog holds no "Error:" line, so failures that are only logged still
 * fail the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A view a caller of SpViewMgr hands in through a bundle.
/// </summary>
public class ProbeView : SpViewBase, SpIVIew
{
	/// <summary>
	/// Static, so it collects calls across every test that loads this view; each test that reads it
	/// clears it before its first ShowView.
	/// </summary>
	public static List<string> Seen = new List<string>();
	public int id;
	public int ViewId { get { return id; } }
	public void Show(object obj) { Seen.Add("show " + obj); }
	public void Update(object data) { Seen.Add("update " + data); }
}

public class FrameworkJobsTests
{
	/// <summary>
	/// Handler for TCP command 7 that records each package as "mainCode:body", with the body read
	/// as UTF-8, so a test can compare the exact text that was dispatched.
	/// </summary>
	class Probe : SpINetProtocol
	{
		public List<string> Seen = new List<string>();
		public int TcpCommand { get { return 7; } }
		public void TcpProcess(NetPackage message) { Seen.Add(message.mainCode + ":" + Encoding.UTF8.GetString(message.body)); }
	}

	/// <summary>
	/// An http server on 127.0.0.1 that serves one bundle at Url and 404 for anything else.
	/// </summary>
	sealed class Web : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;

		/// <summary>
		/// Reads the whole file once up front, so every request gets the same bytes even if the
		/// file changes afterwards; the listener is started before Url is published.
		/// </summary>
		public Web(string file)
		{
			byte[] bundle = File.ReadAllBytes(file);
			string root = "http://127.0.0.1:" + FreePort() + "/";
			listener.Prefixes.Add(root);
			listener.Start();
			Url = root + "bundle.assets";
			// The serving loop runs on a pool thread and blocks in GetContext; only the path
			// /bundle.assets gets a 200 with the file, and any other path (for example Url +
			// ".old") gets an empty 404.
			Task.Run(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext c = listener.GetContext();
						bool found = c.Request.Url.AbsolutePath == "/bundle.assets";
						c.Response.StatusCode = found ? 200 : 404;
						if (found) c.Response.OutputStream.Write(bundle, 0, bundle.Length);
						c.Response.Close();
					}
				}
				catch (Exception)
				{
				}
			});
		}

		/// <summary>
		/// Closing the listener makes the blocked GetContext throw, and the empty catch lets the
		/// background loop end quietly.
		/// </summary>
		public void Dispose() { listener.Close(); }
	}

	/// <summary>
	/// A fresh engine whose only object is the framework's SpGlobal.
	/// </summary>
	static SpGlobal StartFramework()
	{
		// The scene factory creates only the SpGlobal object, so m_Inst is read after
		// TestHost.Start has loaded that scene and the component has had the chance to set it.
		Player.RegisterScene("FrameworkJobs", () => new GameObject("SpGlobal").AddComponent<SpGlobal>());
		TestHost.Start("FrameworkJobs");
		return SpGlobal.m_Inst;
	}

	static int FreePort()
	{
		// Binding to port 0 lets the OS choose a port; the listener is stopped straight away, so
		// the port is returned unbound, and nothing is listening on it when a test connects.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>
	/// Frames (with the network threads given time) until done, at most about five seconds.
	/// </summary>
	static void Until(Func<bool> done)
	{
		// 500 rounds of one frame plus a 10 ms sleep give about five seconds; the loop stops early
		// as soon as done() is true.
		for (int i = 0; i < 500 && !done(); i++)
		{
			Player.Frame();
			Thread.Sleep(10);
		}
		// done() is checked once more after the loop, so a condition that turns true during the
		// last sleep still passes.
		Assert.True(done());
	}

	static TcpClient Accept(TcpListener peer)
	{
		// The accept is started asynchronously and awaited through Until, so frames keep running
		// while the framework's connect completes.
		Task<TcpClient> accepted = peer.AcceptTcpClientAsync();
		Until(() => accepted.IsCompleted);
		TcpClient client = accepted.Result;
		// With a 5000 ms read timeout, a blocking Read in a test throws instead of hanging when
		// the framework sends nothing.
		client.GetStream().ReadTimeout = 5000;
		return client;
	}

	/// <summary>
	/// A bundle: a zip of (path, text) entries laid out like Assets/Resources, in a temp folder.
	/// </summary>
	static string Bundle(params string[] entries)
	{
		// Each call gets a new temp folder, so bundles from different tests never overwrite each
		// other.
		string path = Path.Combine(Directory.CreateTempSubdirectory("bundle").FullName, "Test.assets");
		using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
		{
			// Entries alternate path then text, so the loop steps by two; an odd count throws at
			// entries[i + 1].
			for (int i = 0; i < entries.Length; i += 2)
			{
				using (StreamWriter w = new StreamWriter(zip.CreateEntry(entries[i]).Open())) w.Write(entries[i + 1]);
			}
		}
		return path;
	}

	/// <summary>
	/// Prefab text consumed by the bundle loader: a named object with a list of components and
	/// their field values, here a UILabel with text "boxed" and a ProbeView with id 5.
	/// </summary>
	const string BoxPrefab = "{\"name\":\"Box\",\"components\":[{\"type\":\"UILabel\",\"text\":\"boxed\"}]}";
	const string ViewPrefab = "{\"name\":\"Probe\",\"components\":[{\"type\":\"ProbeView\",\"id\":5}]}";

	[Fact]
	public void TcpClientTalksToAPeerAndClosesOnQuit()
	{
		SpGlobal global = StartFramework();
		Probe probe = new Probe();
		global.m_TcpProtocols.Register(probe);
		TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
		peer.Start();
		bool connected = false;
		// The callback only flips a flag; the test waits on it rather than on Connected so it
		// checks that the callback itself is invoked.
		global.m_Tcp.Conn("127.0.0.1", ((IPEndPoint)peer.LocalEndpoint).Port, () => connected = true);
		using (TcpClient client = Accept(peer))
		{
			NetworkStream stream = client.GetStream();
			Until(() => connected);
			Assert.True(global.m_Tcp.Connected);

			global.m_Tcp.Send(new NetPackage(7, Encoding.UTF8.GetBytes("ping")).ToBytes());
			// The test expects the package for the four-byte body "ping" to take exactly 12 bytes,
			// and reads in a loop because one Read can return fewer bytes than asked.
			byte[] sent = new byte[12];
			for (int n = 0; n < 12; ) n += stream.Read(sent, n, 12 - n);
			int used;
			NetPackage package = NetPackage.FromBytes(sent, 12, out used);
			Assert.Equal("7:ping", package.mainCode + ":" + Encoding.UTF8.GetString(package.body));

			byte[] reply = new NetPackage(7, Encoding.UTF8.GetBytes("pong")).ToBytes();
			stream.Write(reply, 0, reply.Length);
			Until(() => probe.Seen.Count > 0);
			Assert.Equal(new[] { "7:pong" }, probe.Seen);

			Player.Quit();
			// A Read returning 0 means the framework closed its socket in response to Player.Quit.
			Assert.Equal(0, stream.Read(new byte[1], 0, 1));
			Assert.False(global.m_Tcp.Connected);
		}
		peer.Stop();
		Assert.DoesNotContain("Error:", TestHost.TakeLog());
	}

	[Fact]
	public void RefusedConnectionIsLoggedAsANetError()
	{
		SpGlobal global = StartFramework();
		// FreePort returns a port nobody listens on, so the connect is refused and the failure
		// must reach the log as a net error while Connected stays false.
		global.m_Tcp.Conn("127.0.0.1", FreePort());
		string log = "";
		// TakeLog is appended to on every poll, so text taken in an earlier round is not lost
		// before the final Contains checks.
		Until(() => (log += TestHost.TakeLog()).Contains("Net Error"));
		Assert.Contains("Error: Net Error :Mesage:", log);
		Assert.Contains("refused", log);
		Assert.False(global.m_Tcp.Connected);
	}

	[Fact]
	public void PackageSplitAcrossReadsArrivesWhole()
	{
		SpGlobal global = StartFramework();
		Probe probe = new Probe();
		global.m_TcpProtocols.Register(probe);
		TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
		peer.Start();
		global.m_Tcp.Conn("127.0.0.1", ((IPEndPoint)peer.LocalEndpoint).Port);
		using (TcpClient client = Accept(peer))
		{
			Until(() => global.m_Tcp.Connected);
			// A 5000-byte body, then only the first 6 bytes are written, so the framework holds
			// less than one package header.
			byte[] data = new NetPackage(7, Encoding.UTF8.GetBytes(new string('x', 5000))).ToBytes();
			client.GetStream().Write(data, 0, 6);
			for (int i = 0; i < 10; i++)
			{
				Thread.Sleep(10);
				Player.Frame();
			}
			// Ten frames after the partial write, nothing may be dispatched; the rest is then
			// written and exactly one whole package must arrive.
			Assert.Empty(probe.Seen);
			client.GetStream().Write(data, 6, data.Length - 6);
			Until(() => probe.Seen.Count > 0);
			Assert.Equal(new[] { "7:" + new string('x', 5000) }, probe.Seen);
			global.m_Tcp.Close();
		}
		peer.Stop();
		Assert.DoesNotContain("Error:", TestHost.TakeLog());
	}

	[Fact]
	public void HttpReplyWithoutDataStillReachesItsHandler()
	{
		StartFramework();
		List<string> seen = new List<string>();
		// Command 9301 is not used by the handlers in FrameworkTests, so those registrations do
		// not affect this test.
		SpHttpProtocolMgr.Register(new FrameworkTests.Handler { Commands = new[] { 9301 }, Seen = seen, Name = "reply" });
		string reply = Path.Combine(Directory.CreateTempSubdirectory("reply").FullName, "reply.json");
		// The reply carries a code and a message but no "data" field; the handler must still be
		// called with command 9301.
		File.WriteAllText(reply, "{\"code\":9301,\"message\":\"ok\"}");
		using (Web web = new Web(reply))
		{
			SpGlobal.m_Inst.m_Http.HttpPost(web.Url, new WWWParams("farm_id", "1"));
			Until(() => seen.Count > 0);
		}
		Assert.Equal(new[] { "reply:9301" }, seen);
	}

	[Fact]
	public void BundleManagerLoadsFromResourcesFileAndHttp()
	{
		SpBundleMgr bundles = StartFramework().m_bundleMgr;
		string file = Bundle("Box.prefab", BoxPrefab, "Texts/Note.txt", "hello bundle");
		List<string> got = new List<string>();
		using (Web web = new Web(file))
		{
			bundles.path_type = SP_PATH_TYPE.LOCAL;
			// With LOCAL, the name is looked up as a resource with no asset name or type, and the
			// callback receives the object itself.
			bundles.StartCoroutine(bundles.downCacheing("SystemConfig", 1, false, null, null, false, a => got.Add("local " + a.name)));
			bundles.path_type = SP_PATH_TYPE.SERVER;
			bundles.StartCoroutine(bundles.downCacheing("file://" + file, 1, false, "Texts/Note", typeof(TextAsset), false, a => got.Add("file " + ((TextAsset)a).text)));
			// Over HTTP the "Box" prefab is fetched and instantiated, and its UILabel text from
			// BoxPrefab must come through.
			bundles.StartCoroutine(bundles.downCacheing(web.Url, 1, true, "Box", typeof(GameObject), false, a => got.Add("http " + ((GameObject)Object.Instantiate(a)).GetComponent<UILabel>().text)));
			Player.Run(0.3f);
			// After loading, no bundle for this URL and version 1 is still held by SpBundle.
			Assert.Null(SpBundle.getAssetBundle(web.Url, 1));
		}
		// The three callbacks are expected in the order their coroutines were started.
		Assert.Equal(new[] { "local SystemConfig", "file hello bundle", "http boxed" }, got);
		Assert.NotNull(GameObject.Find("Box(Clone)"));
		Assert.DoesNotContain("Error:", TestHost.TakeLog());
	}

	[Fact]
	public void MissingBundleOrAssetGivesTheCallbackNull()
	{
		SpBundleMgr bundles = StartFramework().m_bundleMgr;
		string file = Bundle("Box.prefab", BoxPrefab);
		List<string> got = new List<string>();
		Action<Object> record = a => got.Add(a == null ? "null" : a.name);
		string log;
		using (Web web = new Web(file))
		{
			// Four failing requests: a URL the server answers with 404, a file that does not
			// exist, an asset name absent from a bundle that does exist, and a resource name that
			// does not exist; each callback must receive null.
			bundles.StartCoroutine(bundles.downCacheing(web.Url + ".old", 1, true, "Box", typeof(GameObject), false, record));
			bundles.StartCoroutine(bundles.downCacheing("file://" + file + ".old", 1, false, "Box", typeof(GameObject), false, record));
			bundles.StartCoroutine(bundles.downCacheing(web.Url, 1, true, "Chest", typeof(GameObject), false, record));
			bundles.path_type = SP_PATH_TYPE.LOCAL;
			bundles.StartCoroutine(bundles.downCacheing("NoSuchResource", 1, false, null, null, false, record));
			Player.Run(0.3f);
			log = TestHost.TakeLog();
			// The 404 line is checked inside the using so that the log is taken while the server
			// still runs; failures are logged with the "SpBundle download failed" text but never
			// as "Error:".
			Assert.Contains("SpBundle download failed: " + web.Url + ".old 404", log);
		}
		Assert.Equal(new[] { "null", "null", "null", "null" }, got);
		Assert.Contains("SpBundle download failed: file://" + file + ".old", log);
		Assert.DoesNotContain("Error:", log);
	}

	[Fact]
	public void ViewIsLoadedShownUpdatedHiddenAndReleased()
	{
		SpViewMgr views = StartFramework().m_viewMgr;
		string url = "file://" + Bundle("Views/Probe.prefab", ViewPrefab);
		ProbeView.Seen.Clear();
		// View id 5 is loaded from the bundle and shown for the first time, so ProbeView receives
		// Show("first").
		views.StartCoroutine(views.ShowView<ProbeView>(url, "Views/Probe", 5, "first"));
		Player.Run(0.1f);
		GameObject view = GameObject.Find("Probe(Clone)");
		Assert.NotNull(view);

		// Close with false only deactivates the object; showing id 5 again reactivates that same
		// object and calls Update instead of Show.
		views.Close(5, false);
		Assert.False(view.activeSelf);
		views.StartCoroutine(views.ShowView<ProbeView>(url, "Views/Probe", 5, "second"));
		Player.Run(0.1f);
		Assert.True(view.activeSelf);

		// Close with true destroys the view; Unity destroys at the end of the frame, so one frame
		// runs before the destroyed object compares equal to null.
		views.Close(5, true);
		Player.Frame();
		Assert.True(view == null);
		// After release, the same id loads a new instance, and Show is called again.
		views.StartCoroutine(views.ShowView<ProbeView>(url, "Views/Probe", 5, "third"));
		Player.Run(0.1f);
		Assert.NotNull(GameObject.Find("Probe(Clone)"));
		Assert.Equal(new[] { "show first", "update second", "show third" }, ProbeView.Seen);
		Assert.DoesNotContain("Error:", TestHost.TakeLog());
	}

	[Fact]
	public void ClosingAnUnknownViewIdLeavesTheShownViewAlone()
	{
		SpViewMgr views = StartFramework().m_viewMgr;
		string url = "file://" + Bundle("Probe.prefab", ViewPrefab);
		ProbeView.Seen.Clear();
		views.StartCoroutine(views.ShowView<ProbeView>(url, "Probe", 5, "first"));
		Player.Run(0.1f);
		// Closing id 6, which was never shown, in either mode must leave view 5 active, so the
		// next ShowView for id 5 calls Update, not Show.
		views.Close(6, false);
		views.Close(6, true);
		Player.Frame();
		views.StartCoroutine(views.ShowView<ProbeView>(url, "Probe", 5, "again"));
		Player.Run(0.1f);
		Assert.True(GameObject.Find("Probe(Clone)").activeSelf);
		Assert.Equal(new[] { "show first", "update again" }, ProbeView.Seen);
		Assert.DoesNotContain("Error:", TestHost.TakeLog());
	}

	[Fact]
	public void ProfileUploadedIsWhatSpUpLoadDownloadsAndPrints()
	{
		using (Server server = new Server())
		{
			// The Start scene is loaded against the test server, and the profile is changed before
			// it is uploaded.
			TestHost.Start("Start");
			TestHost.Run("wait 0.5");
			SpPlayer.golds = "77";
			SpPlayer.AddCheckPoint(new CheckPointNode { farm_id = SpPlayer.farm_id, check_point_id = "2", star = "3", score = "900", is_finish = "1" });
			SpPlayer.UpLoadToServer();
			TestHost.Run("wait 0.2");
			// The server's reply to an upload is expected to include "code":2026 in the log.
			Assert.Contains("\"code\":2026", TestHost.TakeLog());

			// Adding SpUpLoad fetches the profile back and prints each field in color markup,
			// which these Contains checks match, including the 900 score just uploaded.
			new GameObject("UpLoad").AddComponent<SpUpLoad>();
			TestHost.Run("wait 0.2");
			string log = TestHost.TakeLog();
			Assert.Contains("farm_id            :   </color><color=white>10006430</color>", log);
			Assert.Contains("golds              :   </color><color=white>77</color>", log);
			Assert.Contains("score           :   </color><color=white>900</color>", log);
			Assert.DoesNotContain("Error:", log);

			// Raising checkpoint 2's score to 950, uploading, and downloading must print 950, so
			// the new score goes through the server both ways.
			SpPlayer.UpdateCheckPoint(E_CHECKPOIMT_TYPE.SCORE, 2, 950);
			SpPlayer.UpLoadToServer();
			TestHost.Run("wait 0.2");
			Assert.Contains("\"code\":2026", TestHost.TakeLog());
			SpPlayer.DownLoadToClient();
			TestHost.Run("wait 0.2");
			Assert.Contains("score           :   </color><color=white>950</color>", TestHost.TakeLog());
		}
		// The profile lists are static: empty them for the other tests.
		Dictionary<string, object> empty = (Dictionary<string, object>)SpJson.Deserialize(SpPlayer.Serialize());
		// Deserializing a copy of the current profile with both lists replaced by empty ones
		// clears the static lists without changing the profile's other fields.
		empty["properties"] = new List<object>();
		empty["checkPointRecords"] = new List<object>();
		SpPlayer.Deserialize(empty);
	}

	[Fact]
	public void AnimationTestScreenAndFileToolsRunOnTheirObjects()
	{
		// The Logo scene is only a host here; the board, the animation screen and FileTools are
		// all built by hand with their fields set directly.
		TestHost.Start("Logo");
		GameObject board = new GameObject("Element");
		Element element = board.AddComponent<Element>();
		element.eAnim = board.AddComponent<Animator>();
		element.uis = board.AddComponent<UISprite>();
		Test screen = new GameObject("Test").AddComponent<Test>();
		screen.e = element;
		screen.btn = new GameObject("Button").AddComponent<UIButton>();
		screen.animname = "laugh";
		new GameObject("FileTools").AddComponent<FileTools>();
		Player.Frame();
		// After one frame, FileTools is expected to have left a Level.txt under persistentDataPath
		// whose only line is "1,2,2".
		Assert.Equal(new[] { "1,2,2" }, FileTools.LoadFile(Application.persistentDataPath, "//Level.txt"));

		// The GUI button plays animname on the element, and both the animator state and the sprite
		// name are built from "laugh".
		TestHost.Run("gui 播放");
		Assert.Equal("element_01_laugh", element.eAnim.state);
		Assert.Equal("TYPE_KG_laugh", element.uis.spriteName);
		TestHost.TakeLog();
		// The second GUI button followed by a UIButton click sets the animator speed to 0, and one
		// log line is exactly "1".
		TestHost.Run("gui 暂停", "click Button");
		Assert.Equal(0f, element.eAnim.speed);
		Assert.Contains("1", TestHost.TakeLog().Split(Environment.NewLine));

		FileTools.ChangeFile(Application.persistentDataPath, "//Level.txt", 1, "3,1,1");
		TestHost.Run("gui 3,1,1");
		string log = TestHost.TakeLog();
		Assert.Contains("3,1,1", log);
		Assert.DoesNotContain("1,2,2", log);
		// A file that does not exist gives LoadFile a null result rather than an empty array.
		Assert.Null(FileTools.LoadFile(Application.persistentDataPath, "//Missing.txt"));
		Assert.DoesNotContain("Error:", log);
	}
}
