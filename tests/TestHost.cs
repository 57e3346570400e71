using System;
using System.IO;
using UnityEngine;

// The engine stand-in is one static player, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene of the game on a fresh engine and data folder, runs host commands and keeps
/// what the scripts log.
/// </summary>
public static class TestHost
{
	static bool registered;
	static StringWriter log = new StringWriter();

	public static void Start(string scene, bool freshData = true)
	{
		Reset(freshData);
		Player.LoadScene(scene);
		Player.Frame();
	}

	/// <summary>
	/// A fresh engine with the host's scenes, a new log and, when asked, a new data folder.
	/// </summary>
	public static void Reset(bool freshData)
	{
		Player.Reset();
		if (freshData) Application.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
		if (!registered)
		{
			Scenes.Register();
			registered = true;
		}
		log = new StringWriter();
		Console.SetOut(log);
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command);
	}

	/// <summary>
	/// What was logged since the last call.
	/// </summary>
	public static string TakeLog()
	{
		string text = log.ToString();
		log.GetStringBuilder().Clear();
		return text;
	}

	public static T Find<T>(string name) where T : Component
	{
		return Player.Find(name).GetComponent<T>();
	}
}

/// <summary>
/// The server stand-in on the port the shipped settings name, for one test.
/// </summary>
public sealed class Server : IDisposable
{
	public readonly GameServer.Server Game;

	public Server(params string[] codes)
	{
		Game = new GameServer.Server(8002, codes, new[] { "Welcome", "New levels" });
		Game.Start();
	}

	public void Dispose()
	{
		Game.Stop();
	}
}
