// The host's stand-in for the "Game" scene: the objects and references that the scripts read, built in code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
	public static GameController controller;
	public static ParkourController runner;
	public static Animator animator;
	public static InputController swipeArea;
	public static LevelGenerator generator;
	/// <summary>
	/// Build fills all six slots; Execute knows their buttons as "level 1" to "level 6", and Line
	/// prints one entry per slot.
	/// </summary>
	public static LevelIcon[] icons = new LevelIcon[6];
	/// <summary>
	/// Holds the seven panels in the order Build lists them, so Line and the tests give the names
	/// of the visible panels in that order.
	/// </summary>
	public static RectTransform[] panels;
	// What the buttons' OnClick calls; the three restart buttons share a name.
	public static List<(string name, Button button, Action press)> buttons;
	// Set by a load; the next frame runs the new scene's Start.
	public static bool fresh;

	public static void Build()
	{
		// Commands.Frame clears the flag before each frame, so when a restart reloads the scene at
		// a frame's end the flag is still true afterwards, and Execute runs one more frame.
		fresh = true;
		GameController game = controller = new GameObject("GameController").AddComponent<GameController>();
		// Each panel is a root object with no parent, so whether it shows depends on its own
		// activeSelf alone.
		panels = new[] { game.startPanel = Panel("start"), game.levelSelectPanel = Panel("levels"), game.gamePanel = Panel("game"),
			game.pausePanel = Panel("pause"), game.tutorialPanel = Panel("tutorial"), game.levelDonePanel = Panel("done"), game.gameOverMenu = Panel("over") };
		game.lblFPS = Ui<Text>(null, "FPS");
		game.lblDist = Ui<Text>(null, "Distance");
		game.lblBest = Ui<Text>(game.startPanel, "Best");
		// Execute finds a press by the name given here and calls it directly, without going
		// through the Button component.
		buttons = new List<(string, Button, Action)> { ("play", Ui<Button>(game.startPanel, "Play"), game.Play), ("pause", Ui<Button>(game.gamePanel, "Pause"), game.Pause) };
		foreach (RectTransform panel in new[] { game.pausePanel, game.levelDonePanel, game.gameOverMenu })
			buttons.Add(("restart", Ui<Button>(panel, "Restart"), game.Restart));
		for (int i = 0; i < icons.Length; i++)
		{
			// Icons are children of the level panel, so they count as hidden while that panel is
			// inactive; Line prints "locked" for an icon whose number label has been deactivated.
			LevelIcon icon = icons[i] = Ui<LevelIcon>(game.levelSelectPanel, "Level");
			icon.button = icon.gameObject.AddComponent<Button>();
			icon.lblNum = Ui<Text>(icon.transform, "Number");
			icon.lblNum.text = (i + 1).ToString();
			icon.lockIcon = Ui<Image>(icon.transform, "Lock");
			icon.lockIcon.gameObject.SetActive(false);
			buttons.Add(("level " + (i + 1), icon.button, icon.Click));
		}

		GameObject body = new GameObject("Runner");
		animator = body.AddComponent<Animator>();
		// The stub sizes this as a box 0.6 wide and 1.8 tall; with the centre at 0.9 its bottom
		// lies at the body's own y, so a body standing on a roof has y 0.
		CharacterController capsule = body.AddComponent<CharacterController>();
		capsule.height = 1.8f;
		capsule.radius = 0.3f;
		capsule.center = new Vector3(0, 0.9f, 0);
		runner = body.AddComponent<ParkourController>();
		runner.gameController = game;
		runner.head = Child(body.transform, "Head", new Vector3(0, 1.7f, 0)).transform;
		runner.leftFoot = Child(body.transform, "LeftFoot", new Vector3(-0.1f, 0.1f, 0)).transform;
		runner.rightFoot = Child(body.transform, "RightFoot", new Vector3(0.1f, 0.1f, 0)).transform;
		// The foot sensor spans z 0.5 to 1.5 and y 0 to 0.5 ahead of the body, and the hand sensor
		// spans z 0.5 to 2 and y 0.7 to 2.7; both are triggers, so Move passes through them and
		// SendTriggers reports what they overlap.
		GameObject foot = Box(body.transform, "FootSensor", new Vector3(0, 0.25f, 1), new Vector3(0.5f, 0.5f, 1), true);
		GameObject hand = Box(body.transform, "HandSensor", new Vector3(0, 1.7f, 1.25f), new Vector3(0.5f, 2, 1.5f), true);
		foot.layer = hand.layer = LayerMask.NameToLayer("Sensor");
		foot.AddComponent<FootSensor>().controller = runner;
		hand.AddComponent<HandSensor>().controller = runner;
		game.player = body.transform;
		swipeArea = Ui<InputController>(null, "SwipeArea");
		swipeArea.controller = runner;
		// Enter plays through GameScene.animator, so it has to come after the Animator is added
		// above.
		RunnerAnimator.Enter("Idle");

		// Building prefabs lie away from the track; Generate places their copies at x 0.
		Building plain = Block(100, 20, 20), low = Block(110, 20, 20), high = Block(120, 20, 20), gap = Block(130, 20, 14);
		// The wall spans z 12 to 12.5 and y 0 to 1 and is solid, so a running capsule stops
		// against it; the low hold is a trigger on its top edge.
		Box(low.transform, "Wall", new Vector3(0, 0.5f, 12.25f), new Vector3(4, 1, 0.5f), false);
		Box(low.transform, "LowHold", new Vector3(0, 1, 12), new Vector3(1, 0.2f, 0.2f), true).AddComponent<HandMatchLow>();
		// The ledge covers z 12 to 18 up to y 2.5, and the high hold sits on its near top edge.
		Box(high.transform, "Ledge", new Vector3(0, 1.25f, 15), new Vector3(4, 2.5f, 6), false);
		Box(high.transform, "HighHold", new Vector3(0, 2.5f, 12), new Vector3(1, 0.2f, 0.2f), true).AddComponent<HandMatchHigh>();
		// The street's top is at y -8, eight metres below the roofs.
		Box(gap.transform, "Street", new Vector3(0, -8.5f, 17), new Vector3(4, 1, 6), false);
		// The edge trigger covers the last 2 m of the gap block's roof, z 12 to 14.
		Box(gap.transform, "Edge", new Vector3(0, 0.25f, 13), new Vector3(4, 0.5f, 2), true).AddComponent<FootMatch>();
		generator = new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
		// Generate picks among these five prefabs; the tests expect GetBuilding(5) to give null.
		generator.blockPrefs = new[] { plain, low, high, gap, Block(140, 30, 30) };
		game.generator = generator;
		// This block already lies at x 0, so it is the first stretch of track; the tests leave it
		// out of Track and expect the first generated block at z 37.5 on a first visit.
		game.tutorialBuilding = Block(0, 37.5f, 37.5f);
	}

	static RectTransform Panel(string name)
	{
		return (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
	}

	static T Ui<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		// With a null parent the object is a root, and SetParent keeps its world position at the
		// origin.
		go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}

	static GameObject Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		// Set after parenting, so the position is relative to the parent.
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Box(Transform parent, string name, Vector3 localPosition, Vector3 size, bool trigger)
	{
		GameObject go = Child(parent, name, localPosition);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	// A roof from z 0 to roofLength, its top at y 0.
	static Building Block(float x, float length, float roofLength)
	{
		GameObject go = new GameObject("Building");
		go.transform.position = new Vector3(x, 0, 0);
		Building building = go.AddComponent<Building>();
		building.length = length;
		// The roof box is 4 wide, 10 tall and centred at y -5, so it spans y -10 to 0; for
		// Block(130, 20, 14) it runs from z 0 to 14 while length reports 20.
		Box(go.transform, "Roof", new Vector3(0, -5, roofLength / 2), new Vector3(4, 10, roofLength), false);
		return building;
	}
}
