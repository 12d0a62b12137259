/*
 * Turns one line of script into input for the running scene. Execute splits the line into words,
 * picks the command by its first word, and drives EngineHost with pointer, key and frame calls, or
 * sends NGUI messages straight to named objects. Point, Find and Number read the arguments, Press
 * and Drag build the timed pointer gestures, and Show prints the scene's state as text. Most
 * commands end with a frame of 1/30 s, so the scene sees the input before the next line.
 */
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
		// Blank lines and lines starting with # do nothing and keep the script running.
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;
		switch (words[0])
		{
			case "wait":
				// Runs the scene for the given number of seconds, as in "wait 2.5".
				EngineHost.Run(Number(words[1]));
				break;
			case "key":
				// Enum.Parse matches the KeyCode name case-sensitively, so "key Escape" works and
				// an unknown name throws. The key stays down for one frame of 1/30 s.
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
				EngineHost.KeyDown(key);
				EngineHost.Step(1f / 30f);
				EngineHost.KeyUp(key);
				break;
			case "tap":
				Press(Point(words, 1), 1f / 30f);
				break;
			case "hold":
				// The hold time is always the last word. So "hold 100 200 2" holds the point
				// 100,200 for 2 s, and "hold Chest 2" holds the object Chest for 2 s.
				Press(Point(words, 1), Number(words[words.Length - 1]));
				break;
			case "hover":
				EngineHost.MouseMove(Point(words, 1));
				EngineHost.Step(1f / 30f);
				break;
			case "drag":
				float x;
				// A first argument that is not a number names a widget. "drag Item 30 40 1" drags
				// from Item to 30,40 after holding 1 s, reading the hold time from words[4].
				// Coordinates read it from words[5] instead, as in "drag 10 20 30 40 0.5".
				if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
				{
					// NGUI's press that moves: the widget gets OnPress(true) and OnPress(false) around the pointer's drag.
					GameObject item = Find(words[1]);
					item.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
					// The widget's transform position is used as screen pixels as it is, while
					// Point projects named objects through Camera.main.
					Drag(item.transform.position, Point(words, 2), words.Length > 4 ? Number(words[4]) : 1f / 30f);
					item.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					EngineHost.Step(1f / 30f);
					break;
				}
				Drag(Point(words, 1), Point(words, 3), words.Length > 5 ? Number(words[5]) : 1f / 30f);
				EngineHost.Step(1f / 30f);
				break;
			case "click":
				Find(words[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				EngineHost.Step(1f / 30f);
				break;
			case "press":
				// The pointer goes down and up on the widget (its position is in screen pixels), as NGUI's press does.
				GameObject widget = Find(words[1]);
				Vector3 at = widget.transform.position;
				widget.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				EngineHost.MouseDown(at);
				EngineHost.Step(1f / 30f);
				widget.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				EngineHost.MouseUp(at);
				EngineHost.Step(1f / 30f);
				break;
			case "pause":
			case "resume":
				// SendMessage reaches every component of an object, so Distinct is needed. Without
				// it, an object with several behaviours would get the message once per behaviour.
				foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(m => m.gameObject).Distinct().ToArray())
					go.SendMessage("OnApplicationPause", words[0] == "pause", SendMessageOptions.DontRequireReceiver);
				EngineHost.Step(1f / 30f);
				break;
			case "home":
				// Goes through the click path, so it fails as click does when DragButton is not
				// active.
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
		// A script ends either on quit or when the scene asks to quit during the command's frames.
		return !EngineHost.QuitRequested;
	}

	/// <summary>
	/// Presses at the point, keeps the button down for the given time and releases.
	/// </summary>
	static void Press(Vector3 point, float seconds)
	{
		EngineHost.MouseDown(point);
		EngineHost.Run(seconds);
		EngineHost.MouseUp(point);
		EngineHost.Step(1f / 30f);
	}

	/// <summary>
	/// Presses at from, keeps the button down for the given time, moves it in steps to to, and lets it go there.
	/// </summary>
	static void Drag(Vector3 from, Vector3 to, float seconds)
	{
		EngineHost.MouseDown(from);
		EngineHost.Run(seconds);
		// Makes ten moves, each a tenth further and each one frame long. From (0,0) to (100,50)
		// the first move lands at (10,5) and the last exactly on to. The release gets no frame
		// here, so callers step afterwards.
		for (int i = 1; i <= 10; i++)
		{
			EngineHost.MouseMove(from + (to - from) * (i / 10f));
			EngineHost.Step(1f / 30f);
		}
		EngineHost.MouseUp(to);
	}

	/// <summary>
	/// The screen point of "X Y" or of the object named NAME, from words[at] on.
	/// </summary>
	static Vector3 Point(string[] words, int at)
	{
		float x;
		// Numbers are read with the invariant culture, so "12.5" parses on any locale. An X with
		// no Y word after it throws.
		if (float.TryParse(words[at], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
			return new Vector3(x, Number(words[at + 1]), 0);
		return Camera.main.WorldToScreenPoint(Find(words[at]).transform.position);
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		// GameObject.Find only sees active objects, so an inactive or missing one fails here with
		// its name in the message.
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
		text.AppendLine("music " + (SoundControl.instance.audio.isPlaying ? "on" : "off") + ", sounds " + (SoundControl.instance.enableSounds ? "on" : "off"));
		PlayerItems items = PlayerItems.instance;
		text.AppendLine("items: " + string.Join(", ", items.itemsKeys().Select(k => k + " " + PlayerItems.itemCount(k))));
		text.AppendLine("hud: coins " + GUID.instance.coinLabel.text + ", rubies " + GUID.instance.rubyLabel.text + ", experience " + ExpBar.instance.expLabel.text + ", level " + ExpBar.instance.levelLabel.text + ", friends button " + DragButton.instance.icon.spriteName);
		List<EntityBase> entities = UnityEngine.Object.FindObjectsOfType<EntityBase>().OrderBy(e => e.ID).ToList();
		foreach (EntityBase e in entities)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(e.transform.position);
			// The timer column shows the seconds left until the state's end time on the game
			// clock, and only when a timer is set. A timer at 1000 with Clocks.time at 970 prints
			// 30s.
			text.AppendLine(string.Format(CultureInfo.InvariantCulture, "entity {0} ID {1} state {2} ({6}) timer {3} at ({4:0.##}, {5:0.##}) screen ({7:0}, {8:0})", e.name, e.ID,
				e.currentState != null ? e.currentState.name : "-", e.currentTimer > 0 ? (e.currentTimer - Clocks.time) + "s" : "-", e.transform.position.x, e.transform.position.z, e.currentState != null ? e.ActionState().ToString() : "-", screen.x, screen.y)
				+ (e.currentState != null && e.currentState.requiredItems.Length > 0 ? " needs " + string.Join(", ", e.currentState.requiredItems.Select(p => p.typeName + " " + p.count)) : string.Empty));
		}
		foreach (hiddenGameObject h in UnityEngine.Object.FindObjectsOfType<hiddenGameObject>())
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(h.transform.position);
			text.AppendLine(string.Format(CultureInfo.InvariantCulture, "hidden {0} at ({1:0.##}, {2:0.##}) screen ({3:0}, {4:0})", h.spriteName, h.transform.position.x, h.transform.position.z, screen.x, screen.y));
		}
		text.AppendLine("target: " + (Control.currentTarget != null ? Control.currentTarget.name : "none") + (Control.instance.activeItem ? ", holding " + Control.instance.activeItem.name : string.Empty));
		text.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera at ({0:0.##}, {1:0.##})", Camera.main.transform.position.x, Camera.main.transform.position.z));
		foreach (MonoBehaviour window in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			// Only these window types are listed. Each shows its labels as name="text", then its
			// item entries, then the alpha of its first UIWidget.
			if (window is GameWindow || window is MessageWindow || window is LUWindow || window is SeedMenuContainer || window is TaskMenu || window is TimerBar)
			{
				IEnumerable<string> labels = window.GetComponentsInChildren<UILabel>().Select(l => l.name + "=\"" + l.text + "\"")
					.Concat(window.GetComponentsInChildren<HintItem>().Select(item => "item " + item.sprite.spriteName))
					.Concat(window.GetComponentsInChildren<GardenBedItem>().Select(item => "item " + item.name))
					.Concat(window.GetComponentsInChildren<LUItem>().Select(item => "item " + item.sprite.spriteName + " " + item.info.text));
				UIWidget widget = window.GetComponentInChildren<UIWidget>();
				text.AppendLine("window " + window.name + ": " + string.Join(" ", labels) + (widget != null ? string.Format(CultureInfo.InvariantCulture, " (alpha {0:0.##})", widget.alpha) : string.Empty));
			}
		}
		return text.ToString();
	}
}
