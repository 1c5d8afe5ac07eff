// The start: does the host's part for the game's scripts (loads the "Game" scene, runs frames, plays the
// animator step) and turns typed commands into clicks, swipes and keys, printing what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
	static void Main()
	{
		Console.WriteLine(Start());
		string command;
		// The loop ends at the end of input, on a "quit" line, or when the game asks to quit
		// through Application.Quit.
		while (!Host.quitRequested && (command = Console.ReadLine()) != null && command.Trim() != "quit")
			Console.WriteLine(Execute(command));
	}

	public static string Start()
	{
		// The loader has to be registered first, because LoadLevel looks the scene up by name;
		// outside a frame the load runs at once.
		Host.Register("Game", GameScene.Build);
		Application.LoadLevel("Game");
		// One frame runs every Start before the first line is printed.
		Frame();
		return Line();
	}

	static void Frame()
	{
		GameScene.fresh = false;
		Host.RunFrame(RunnerAnimator.Step);
	}

	// Each command but frames runs one frame, as input reaches the game within a frame.
	public static string Execute(string command)
	{
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// An empty command leaves both words empty and falls through to unknown command.
		string verb = words.Length > 0 ? words[0] : "", argument = words.Length > 1 ? words[1] : "";
		int count = 0;
		KeyCode key;
		// A count that is not a number also gives unknown command; a count of zero or below runs
		// no frame.
		if (verb == "frames" && int.TryParse(argument, out count))
		{
			for (int i = 0; i < count; i++)
				Frame();
		}
		else if (verb == "click")
		{
			// A hidden or locked button takes no click.
			string name = string.Join(" ", words.Skip(1));
			// Ordering by !Clickable puts clickable buttons first, since false sorts before true,
			// so a visible one of the three restart buttons wins; with no match, the default tuple
			// has a null button.
			var button = GameScene.buttons.Where(b => b.name == name).OrderBy(b => !Clickable(b.button)).FirstOrDefault();
			if (button.button == null)
				return "unknown button: " + name;
			if (!Clickable(button.button))
				return "the " + name + " button is hidden or locked";
			button.press();
			Frame();
		}
		else if (verb == "swipe" && (argument == "up" || argument == "down" || int.TryParse(argument, out count)))
		{
			// Up and down mean 200 pixels either way; a number is used as it is, so "swipe -100"
			// drags 100 pixels down.
			float pixels = argument == "up" ? 200 : argument == "down" ? -200 : count;
			GameScene.swipeArea.OnPointerDown(new PointerEventData { position = new Vector2(500, 500) });
			GameScene.swipeArea.OnPointerUp(new PointerEventData { position = new Vector2(500, 500 + pixels) });
			Frame();
		}
		else if (verb == "key" && Enum.TryParse(argument, true, out key))
		{
			Host.PressKey(key);
			Frame();
		}
		else
			return "unknown command: " + command;
		// A restart loads the new scene at the frame's end; this extra frame runs the new scene's
		// Start before the line is built.
		if (GameScene.fresh)
			Frame();
		return Line();
	}

	static bool Clickable(Button button)
	{
		return button.gameObject.activeInHierarchy && button.interactable;
	}

	public static string Line()
	{
		GameController game = GameScene.controller;
		ParkourController runner = GameScene.runner;
		Vector3 p = runner.transform.position;
		string panels = string.Join(" ", GameScene.panels.Where(panel => panel.gameObject.activeInHierarchy).Select(panel => panel.gameObject.name));
		string icons = string.Join(" ", GameScene.icons.Select(icon => icon.lblNum.gameObject.activeSelf ? icon.lblNum.text : "locked"));
		string holds = (runner.footMatch ? " foot" : "") + (runner.handMatchLow ? " low" : "") + (runner.handMatchHigh ? " high" : "");
		// Invariant formatting keeps the decimal point a dot whatever the machine's culture.
		return FormattableString.Invariant($"[{panels}] FPS {game.lblFPS.text} | {game.lblDist.text} | {game.lblBest.text} | levels {icons} | z {p.z:0.00} y {p.y:0.00} | {RunnerAnimator.state}{(runner.IsRunning() ? " running" : "")} | holds:{holds}");
	}
}
