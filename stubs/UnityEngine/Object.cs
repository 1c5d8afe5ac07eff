// A plain stand-in for the Unity engine: objects, components and the scene's hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public string name;
	internal bool destroyed;

	// A destroyed object equals null, as in Unity.
	public static bool operator ==(Object a, Object b)
	{
		bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
		return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => o != null;
	public override bool Equals(object other) => ReferenceEquals(this, other);
	public override int GetHashCode() => base.GetHashCode();

	/// <summary>
	/// Takes effect at once here, whereas Unity destroys the object at the end of the frame.
	/// </summary>
	public static void Destroy(Object o)
	{
		if (o is GameObject go)
			go.Destroy();
		else if (o is Component component)
		{
			component.destroyed = true;
			component.gameObject.components.Remove(component);
		}
	}

	public static T Instantiate<T>(T original) where T : Object
	{
		GameObject source = original as GameObject ?? (original as Component).gameObject;
		GameObject copy = source.Clone(null);
		// The copy's fields come from a shallow MemberwiseClone, so its references still point at
		// the source's objects; Unity's Instantiate remaps references inside the copied hierarchy
		// to the copies.
		return copy as T ?? (T)(Object)copy.components[source.components.IndexOf(original as Component)];
	}

	public static T[] FindObjectsOfType<T>() where T : Object
	{
		List<T> found = new List<T>();
		foreach (GameObject go in GameObject.all)
			if (go.activeInHierarchy)
				found.AddRange(go.GetComponents<T>());
		return found.ToArray();
	}

	// Calls a method by name, private ones too, as the engine calls Awake, Start, Update and messages.
	internal static void Call(object target, string method, object argument = null)
	{
		MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		info?.Invoke(target, info.GetParameters().Length == 0 ? null : new[] { argument });
	}
}

public class GameObject : Object
{
	internal static List<GameObject> all = new List<GameObject>();
	internal static bool loading;
	internal List<Component> components = new List<Component>();
	public Transform transform;
	public int layer;
	public bool activeSelf { get; private set; } = true;
	public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	// A RectTransform among the types makes a UI object.
	public GameObject(string name, params Type[] types)
	{
		this.name = name;
		all.Add(this);
		Type transformType = Array.Find(types, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
		transform = (Transform)Activator.CreateInstance(transformType);
		Attach(transform);
		foreach (Type type in types)
			if (type != transformType)
				AddComponent(type);
	}

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

	// During a scene load Awake waits until the loader has set the fields.
	Component Attach(Component component)
	{
		component.gameObject = this;
		components.Add(component);
		if (!loading && activeInHierarchy)
			component.Wake();
		return component;
	}

	public T GetComponent<T>()
	{
		T[] found = GetComponents<T>();
		return found.Length > 0 ? found[0] : default(T);
	}

	internal T[] GetComponents<T>() => components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

	/// <summary>
	/// Only flips the flag: there is no Awake on first activation and no OnEnable or OnDisable, all
	/// of which Unity sends.
	/// </summary>
	public void SetActive(bool value) => activeSelf = value;

	public void SendMessage(string methodName, object value = null)
	{
		// A message that no component handles is skipped silently, whereas Unity's default logs an
		// error.
		foreach (Component component in components.ToArray())
			Call(component, methodName, value);
	}

	internal void Destroy()
	{
		destroyed = true;
		all.Remove(this);
		components.ForEach(c => c.destroyed = true);
		foreach (Transform child in transform.children.ToArray())
			child.gameObject.Destroy();
		transform.SetParent(null);
	}

	// A copy with its components' field values and its children, as Instantiate makes it.
	internal GameObject Clone(Transform parent)
	{
		GameObject copy = new GameObject(name) { layer = layer, activeSelf = activeSelf };
		copy.transform.SetParent(parent);
		copy.transform.localPosition = transform.localPosition;
		foreach (Component component in components)
			if (component != transform)
				copy.Attach(component.Copy());
		foreach (Transform child in transform.children)
			child.gameObject.Clone(copy.transform);
		return copy;
	}
}

public class Component : Object
{
	public GameObject gameObject;
	internal bool awoken, started;
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() => gameObject.GetComponent<T>();

	// Self and active children, depth first, in child order.
	public T[] GetComponentsInChildren<T>()
	{
		List<T> found = new List<T>(gameObject.GetComponents<T>());
		foreach (Transform child in transform.children)
			if (child.gameObject.activeSelf)
				found.AddRange(child.GetComponentsInChildren<T>());
		return found.ToArray();
	}

	internal void Wake()
	{
		if (!awoken)
		{
			awoken = true;
			Call(this, "Awake");
		}
	}

	internal Component Copy()
	{
		Component copy = (Component)MemberwiseClone();
		copy.awoken = copy.started = false;
		return copy;
	}
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
}

public class ScriptableObject : Object
{
	public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
}

public class Transform : Component
{
	internal Transform parent;
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion rotation => new Quaternion();
	public Vector3 right => new Vector3(1, 0, 0);

	public Vector3 position
	{
		// Adds parent positions only; rotation and scale, which Unity applies, do not exist here.
		get => parent == null ? localPosition : parent.position + localPosition;
		set => localPosition = parent == null ? value : value - parent.position;
	}

	// Keeps the world position, as Unity does by default.
	public void SetParent(Transform newParent)
	{
		Vector3 world = position;
		parent?.children.Remove(this);
		parent = newParent;
		parent?.children.Add(this);
		position = world;
	}
}

public class RectTransform : Transform
{
}

public class HideInInspector : Attribute
{
}
