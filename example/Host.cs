using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's input and screen: runs one typed command (shared/design.md lists them) against the running scene.
/// </summary>
public class Host
{
	readonly TextWriter output;

	public Host(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>
	/// Runs one command; false when the command asks to end.
	/// </summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;
		switch (words[0])
		{
			case "wait":
				EngineHost.Run(Number(words[1]));
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
				EngineHost.KeyDown(key);
				EngineHost.Step(1f / 30f);
				EngineHost.KeyUp(key);
				break;
			case "tap":
				Vector3 point = words.Length > 2 ? new Vector3(Number(words[1]), Number(words[2]), 0) : Camera.main.WorldToScreenPoint(Find(words[1]).transform.position);
				EngineHost.MouseDown(point);
				EngineHost.Step(1f / 30f);
				EngineHost.MouseUp(point);
				EngineHost.Step(1f / 30f);
				break;
			case "click":
				Find(words[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				EngineHost.Step(1f / 30f);
				break;
			case "press":
				Find(words[1]).SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				Find(words[1]).SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				EngineHost.Step(1f / 30f);
				break;
			case "pause":
			case "resume":
				foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(m => m.gameObject).Distinct().ToArray())
					go.SendMessage("OnApplicationPause", words[0] == "pause", SendMessageOptions.DontRequireReceiver);
				EngineHost.Step(1f / 30f);
				break;
			case "visit":
				Friend friend;
				if (!Friends.instance.friends.TryGetValue(words[1], out friend))
				{
					friend = new Friend();
					friend.FBid = words[1];
				}
				NetworkProfile.Load(friend);
				EngineHost.Step(1f / 30f);
				break;
			case "home":
				return Execute("click DragButton");
			case "show":
				output.Write(Show());
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + line);
				break;
		}
		return !EngineHost.QuitRequested;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			throw new ArgumentException("no active object named " + name);
		return go;
	}

	/// <summary>
	/// The screen as text: the player, the items, each entity, the target and every open window with its labels.
	/// </summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine(Profile.MyFarm ? "own farm" : "farm of " + (Profile.curFriend != null ? Profile.curFriend.FBid : "?"));
		text.AppendLine("level " + Player.instance.level + ", experience " + Player.instance.experience);
		PlayerItems items = PlayerItems.instance;
		text.AppendLine("items: " + string.Join(", ", items.itemsKeys().Select(k => k + " " + PlayerItems.itemCount(k))));
		List<EntityBase> entities = UnityEngine.Object.FindObjectsOfType<EntityBase>().OrderBy(e => e.ID).ToList();
		foreach (EntityBase e in entities)
		{
			text.AppendLine(string.Format(CultureInfo.InvariantCulture, "entity {0} ID {1} state {2} ({6}) timer {3} at ({4:0.##}, {5:0.##})", e.name, e.ID,
				e.currentState != null ? e.currentState.name : "-", e.currentTimer > 0 ? (e.currentTimer - Clocks.time) + "s" : "-", e.transform.position.x, e.transform.position.z, e.currentState != null ? e.ActionState().ToString() : "-"));
		}
		text.AppendLine("target: " + (Control.currentTarget != null ? Control.currentTarget.name : "none"));
		foreach (MonoBehaviour window in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (window is GameWindow || window is MessageWindow || window is LUWindow)
			{
				IEnumerable<string> labels = window.GetComponentsInChildren<UILabel>().Select(l => l.name + "=\"" + l.text + "\"");
				text.AppendLine("window " + window.name + ": " + string.Join(" ", labels));
			}
		}
		return text.ToString();
	}
}
