// A plain stand-in for the Unity engine: the frame loop, scene loading, time, input, settings, maths and logging.
using System;
using System.Collections.Generic;

namespace UnityEngine;

// The host's side of the engine: the program that stands in for Unity registers scenes and runs frames.
public static class Host
{
	/// <summary>
	/// Every frame lasts 0.02 s times timeScale, unlike Unity, where deltaTime follows real frame
	/// time.
	/// </summary>
	public const float frameLength = 0.02f;
	public static bool quitRequested;
	internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
	static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
	static Dictionary<string, Action> loaders = new Dictionary<string, Action>();
	static string pendingScene;
	static bool inFrame;

	public static void Register(string scene, Action loader) => loaders[scene] = loader;

	// Input.GetKeyDown sees the key in the next frame only.
	public static void PressKey(KeyCode key) => keysPressed.Add(key);

	// Asked for during a frame, the load waits for the frame's end.
	internal static void LoadLevel(string scene)
	{
		if (inFrame)
		{
			pendingScene = scene;
			return;
		}
		foreach (GameObject go in GameObject.all.ToArray())
			go.Destroy();
		Physics.touching.Clear();
		GameObject.loading = true;
		loaders[scene]();
		GameObject.loading = false;
		foreach (GameObject go in GameObject.all.ToArray())
			if (go.activeInHierarchy)
				go.components.ForEach(c => c.Wake());
	}

	// Start, Update, the host's step (the animator), trigger messages, then a scene load asked for in the frame.
	public static void RunFrame(Action step)
	{
		inFrame = true;
		Time.deltaTime = frameLength * Time.timeScale;
		keysDown = keysPressed;
		keysPressed = new HashSet<KeyCode>();
		List<MonoBehaviour> behaviours = new List<MonoBehaviour>(Object.FindObjectsOfType<MonoBehaviour>()).FindAll(b => b.enabled);
		foreach (MonoBehaviour behaviour in behaviours)
			if (!behaviour.started)
			{
				behaviour.started = true;
				Object.Call(behaviour, "Start");
			}
		foreach (MonoBehaviour behaviour in behaviours)
			if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
				Object.Call(behaviour, "Update");
		step();
		Physics.SendTriggers();
		inFrame = false;
		string scene = pendingScene;
		pendingScene = null;
		if (scene != null)
			LoadLevel(scene);
	}
}

public static class Time
{
	public static float deltaTime { get; internal set; }
	public static float timeScale = 1;
}

public enum KeyCode { Escape, P, Q }

public static class Input
{
	public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
}

public static class Screen
{
	/// <summary>
	/// Fixed at 1080, where Unity reports the real screen height.
	/// </summary>
	public static int height = 1080;
}

// Kept in memory for the life of the process.
public static class PlayerPrefs
{
	static Dictionary<string, int> values = new Dictionary<string, int>();
	public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int value) ? value : defaultValue;
	public static void SetInt(string key, int value) => values[key] = value;
	public static void DeleteAll() => values.Clear();
}

public static class Application
{
	/// <summary>
	/// Only sets a flag that Commands.Main checks, whereas Unity closes the player.
	/// </summary>
	public static void Quit() => Host.quitRequested = true;
	public static void LoadLevel(string name) => Host.LoadLevel(name);
}

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
	/// <summary>
	/// Draws nothing here, unlike Unity, which draws the line in the Scene view.
	/// </summary>
	public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}

public static class Random
{
	static System.Random random = new System.Random(0);
	public static int Range(int min, int max) => random.Next(min, max);
	public static void InitState(int seed) => random = new System.Random(seed);
}

public static class Mathf
{
	public static float Max(float a, float b) => Math.Max(a, b);
	public static float Min(float a, float b) => Math.Min(a, b);
	public static float Abs(float f) => Math.Abs(f);
}

public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);

	public float this[int axis]
	{
		get => axis == 0 ? x : axis == 1 ? y : z;
		set
		{
			if (axis == 0) x = value;
			else if (axis == 1) y = value;
			else z = value;
		}
	}

	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
}

public struct Quaternion
{
}

public struct Color
{
	/// <summary>
	/// Gives an all-zero colour, unlike Unity's opaque red.
	/// </summary>
	public static Color red => new Color();
}
