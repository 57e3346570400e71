// The host: plays the Unity player's part. It registers the scenes, starts the logo scene and
// turns each line of standard input into a tap, a typed text, a drag, a GUI button, a message
// or simulated time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Special views for `show NAME`, such as the board of the Game scene.
	/// </summary>
	public static Dictionary<string, Func<string>> Shows = new Dictionary<string, Func<string>>();

	public static void Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Scenes.Register();
		Player.LoadScene(Scenes.First);
		Player.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim())) return;
		}
		Player.Quit();
	}

	/// <summary>
	/// Runs one command; false after quit.
	/// </summary>
	public static bool Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		try
		{
			switch (words[0])
			{
				case "click":
					Player.Click(Active(words[1]));
					Player.Frame();
					break;
				case "type":
					Active(words[1]).GetComponent<UIInput>().value = line.Substring(line.IndexOf(words[1], 4) + words[1].Length).Trim();
					break;
				case "drag":
					GameObject dragged = Active(words[1]);
					Vector3 from = dragged.transform.position;
					Player.SetTouch(new Vector2(from.x, from.y));
					Player.Send(dragged, "ButtonDown", null);
					Player.Frame();
					Player.SetTouch(new Vector2(from.x + Number(words[2]), from.y + Number(words[3])));
					Player.Send(dragged, "ButtonUp", null);
					Player.Frame();
					break;
				case "gui":
					Player.PressGui(line.Substring(4).Trim());
					Player.Frame();
					break;
				case "send":
					Player.Send(Any(words[1]), words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null);
					Player.Frame();
					break;
				case "wait":
					Player.Run(Number(words[1]));
					break;
				case "show":
					Console.Write(Show(words.Length > 1 ? words[1] : null));
					break;
				case "quit":
					Player.Quit();
					return false;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
			}
		}
		catch (IndexOutOfRangeException)
		{
			Console.WriteLine("missing argument: " + line);
		}
		catch (ArgumentException e)
		{
			Console.WriteLine(e.Message);
		}
		catch (FormatException)
		{
			Console.WriteLine("not a number: " + line);
		}
		return true;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// An active object, as a tap can only reach one.
	/// </summary>
	static GameObject Active(string name)
	{
		GameObject go = Lookup(name, true);
		if (go == null) throw new ArgumentException("no active object " + name);
		return go;
	}

	static GameObject Any(string name)
	{
		GameObject go = Lookup(name, false);
		if (go == null) throw new ArgumentException("no object " + name);
		return go;
	}

	/// <summary>
	/// An object by name or path; after the first, a part of the path may end in #N for the N-th
	/// child of that name, as clones share their names.
	/// </summary>
	static GameObject Lookup(string name, bool activeOnly)
	{
		if (name.IndexOf('#') < 0) return activeOnly ? GameObject.Find(name) : Player.Find(name);
		string[] parts = name.Split('/');
		GameObject go = activeOnly ? GameObject.Find(parts[0]) : Player.Find(parts[0]);
		for (int i = 1; i < parts.Length && go != null; i++)
		{
			string part = parts[i];
			int n = 1;
			int hash = part.LastIndexOf('#');
			if (hash > 0)
			{
				n = int.Parse(part.Substring(hash + 1), CultureInfo.InvariantCulture);
				part = part.Substring(0, hash);
			}
			Transform parent = go.transform;
			go = null;
			for (int c = 0; c < parent.childCount && go == null; c++)
			{
				GameObject child = parent.GetChild(c).gameObject;
				if (child.name == part && (!activeOnly || child.activeSelf) && --n == 0) go = child;
			}
		}
		return go;
	}

	/// <summary>
	/// The texts, sprites, toggles and active state of the objects under name (all when null).
	/// </summary>
	public static string Show(string name)
	{
		if (name != null && Shows.ContainsKey(name)) return Shows[name]();
		StringBuilder sb = new StringBuilder();
		if (name == null)
		{
			foreach (GameObject root in Player.Roots()) Describe(root.transform, 0, sb);
		}
		else
		{
			Describe(Any(name).transform, 0, sb);
		}
		return sb.ToString();
	}

	static void Describe(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.gameObject.name);
		if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && label.enabled) sb.Append(" text=\"").Append(label.text).Append('"');
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null) sb.Append(sprite.enabled ? " sprite=" + sprite.spriteName : " sprite off");
		UIToggle toggle = t.GetComponent<UIToggle>();
		if (toggle != null) sb.Append(" toggle=").Append(toggle.value ? "on" : "off");
		UIInput input = t.GetComponent<UIInput>();
		if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), depth + 1, sb);
	}
}
