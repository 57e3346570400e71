/*
 * Unit tests for the framework's message routing, profile serialization and JSON parser that need
 * no network and, apart from the profile test's scene, no loaded scene. Handler serves both as an
 * HTTP and a TCP protocol and records "name:command" for each message, so routing can be checked
 * by the order and content of one list.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	/// <summary>
	/// TcpCommand takes Commands[0], so a handler with an empty Commands array throws when asked
	/// for its TCP command.
	/// </summary>
	internal class Handler : SpIHttpProtocol, SpINetProtocol
	{
		public int[] Commands;
		public List<string> Seen;
		public string Name;
		public int[] HttpCommand { get { return Commands; } }
		public int TcpCommand { get { return Commands[0]; } }
		public void HttpProcess(SpHttpMessage message) { Seen.Add(Name + ":" + message.Command); }
		public void TcpProcess(NetPackage message) { Seen.Add(Name + ":" + message.mainCode); }
	}

	[Fact]
	public void HttpReplyReachesTheLastHandlerOfItsCommand()
	{
		List<string> seen = new List<string>();
		// 9102 is registered by both handlers; only "second", the last one registered, is expected
		// to get it, while 9103 has no handler and is dropped without error.
		SpHttpProtocolMgr.Register(new Handler { Commands = new[] { 9101, 9102 }, Seen = seen, Name = "first" });
		SpHttpProtocolMgr.Register(new Handler { Commands = new[] { 9102 }, Seen = seen, Name = "second" });
		SpHttpProtocolMgr.Process(new SpHttpMessage { Command = 9101 });
		SpHttpProtocolMgr.Process(new SpHttpMessage { Command = 9102 });
		SpHttpProtocolMgr.Process(new SpHttpMessage { Command = 9103 });
		Assert.Equal(new[] { "first:9101", "second:9102" }, seen);
	}

	[Fact]
	public void TcpPackageReachesEveryHandlerOfItsCommandInOrder()
	{
		// The engine is reset first so the manager is the only object, and packages are handed to
		// Process directly with no socket.
		Player.Reset();
		SpTcpProtocolMgr manager = new GameObject("Tcp").AddComponent<SpTcpProtocolMgr>();
		List<string> seen = new List<string>();
		manager.Register(new Handler { Commands = new[] { 7 }, Seen = seen, Name = "a" });
		manager.Register(new Handler { Commands = new[] { 7 }, Seen = seen, Name = "b" });
		manager.Register(new Handler { Commands = new[] { 8 }, Seen = seen, Name = "c" });
		manager.Process(new NetPackage(7, new byte[0]));
		manager.Process(new NetPackage(9, new byte[0]));
		// Unlike HTTP, every handler for command 7 gets the package, in registration order;
		// command 9 reaches none.
		Assert.Equal(new[] { "a:7", "b:7" }, seen);
	}

	[Fact]
	public void PlayerProfileSurvivesARoundTripThroughJson()
	{
		TestHost.Start("Logo");
		SpPlayer.farm_id = "10006430";
		SpPlayer.powers = "5";
		SpPlayer.AddProperty(new PropertyNode { id = "1", property_id = "13", property_num = "2", grid_id = "0" });
		SpPlayer.AddCheckPoint(new CheckPointNode { farm_id = "10006430", check_point_id = "1", star = "3", score = "1200", is_finish = "1" });
		SpPlayer.ShowDebug();
		Assert.Contains("property_num     :   </color><color=white>2</color>", TestHost.TakeLog());
		string text = SpPlayer.Serialize();
		// The fields are blanked before deserializing, so the asserts can only pass if the values
		// come back from the JSON text.
		SpPlayer.farm_id = SpPlayer.powers = string.Empty;

		SpPlayer.Deserialize((Dictionary<string, object>)SpJson.Deserialize(text));
		SpPlayer.ShowDebug();

		string log = TestHost.TakeLog();
		Assert.Equal("10006430", SpPlayer.farm_id);
		Assert.Contains("powers             :   </color><color=white>5</color>", log);
		Assert.Contains("property_num     :   </color><color=white>2</color>", log);
		Assert.Contains("1200", log);
		// The profile lists are static: empty them for the other tests.
		Dictionary<string, object> empty = (Dictionary<string, object>)SpJson.Deserialize(text);
		empty["properties"] = new List<object>();
		empty["checkPointRecords"] = new List<object>();
		SpPlayer.Deserialize(empty);
	}

	[Fact]
	public void JsonKeepsTheShapesTheScriptsCast()
	{
		Dictionary<string, object> data = (Dictionary<string, object>)SpJson.Deserialize("{\"Debug\":true,\"n\":12,\"list\":[1.5,\"x\"],\"o\":{}}");
		Assert.True((bool)data["Debug"]);
		// Numbers come back with a type the test does not fix, so 12 is checked through ToString;
		// arrays parse to List<object>, objects to Dictionary<string, object>, and text that does
		// not parse gives null.
		Assert.Equal(12, int.Parse(data["n"].ToString()));
		Assert.IsType<List<object>>(data["list"]);
		Assert.IsType<Dictionary<string, object>>(data["o"]);
		Assert.Null(SpJson.Deserialize("{broken"));
	}
}
