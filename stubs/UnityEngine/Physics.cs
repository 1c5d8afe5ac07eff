// A plain stand-in for the Unity engine: axis-aligned boxes, ray casts, trigger messages and the character controller.
using System.Collections.Generic;

namespace UnityEngine;

public class Collider : Component
{
	public bool enabled = true;
	public bool isTrigger;
	public Vector3 center;
	internal virtual Vector3 Size() => new Vector3();
	internal Vector3 Min() => transform.position + center - Size() / 2;
	internal Vector3 Max() => transform.position + center + Size() / 2;
}

public class BoxCollider : Collider
{
	public Vector3 size = new Vector3(1, 1, 1);
	internal override Vector3 Size() => size;
}

public class CharacterController : Collider
{
	public float height = 2;
	public float radius = 0.5f;
	public Vector3 velocity;
	/// <summary>
	/// A box takes the place of Unity's capsule, so its corners collide where a capsule would not.
	/// </summary>
	internal override Vector3 Size() => new Vector3(2 * radius, height, 2 * radius);

	// Axis by axis, the capsule's box stops where it would enter a solid box.
	public void Move(Vector3 motion)
	{
		Vector3 start = transform.position;
		// Unlike Unity's Move, there is no step offset and no sliding along slopes: any edge more
		// than 0.05 m above the feet stops the body.
		for (int axis = 0; axis < 3; axis++)
		{
			float d = motion[axis];
			Vector3 min = Min(), max = Max();
			foreach (Collider other in Physics.Live())
			{
				Vector3 otherMin = other.Min(), otherMax = other.Max();
				if (other.isTrigger || other == this || !Physics.Overlap(min, max, otherMin, otherMax, axis, Physics.skin))
					continue;
				float ahead = otherMin[axis] - max[axis], behind = min[axis] - otherMax[axis];
				if (d > 0 && ahead > -Physics.skin)
					d = Mathf.Min(d, Mathf.Max(ahead, 0));
				if (d < 0 && behind > -Physics.skin)
					d = Mathf.Max(d, -Mathf.Max(behind, 0));
			}
			Vector3 position = transform.position;
			position[axis] += d;
			transform.position = position;
		}
		if (Time.deltaTime > 0)
			velocity = (transform.position - start) / Time.deltaTime;
	}
}

public struct RaycastHit
{
	public Vector3 point;
	public float distance;
}

public static class LayerMask
{
	public static int NameToLayer(string layerName) => layerName == "Sensor" ? 8 : layerName == "Default" ? 0 : -1;
}

public static class Physics
{
	internal const float skin = 0.05f;
	internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

	internal static List<Collider> Live() => new List<Collider>(Object.FindObjectsOfType<Collider>()).FindAll(c => c.enabled);

	// Overlap on every axis but skipAxis, by more than skin.
	internal static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, int skipAxis, float skin)
	{
		for (int axis = 0; axis < 3; axis++)
			if (axis != skipAxis && (aMin[axis] >= bMax[axis] - skin || aMax[axis] <= bMin[axis] + skin))
				return false;
		return true;
	}

	// Against solid boxes whose layer the mask keeps, nearest first; a ray that starts inside a box misses it.
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
	{
		hitInfo = new RaycastHit { distance = maxDistance };
		bool found = false;
		foreach (Collider collider in Live())
		{
			// Triggers never count here, whereas Unity's raycasts hit triggers by default; only
			// box colliders are tested.
			if (!(collider is BoxCollider) || collider.isTrigger || (layerMask & (1 << collider.gameObject.layer)) == 0)
				continue;
			Vector3 min = collider.Min(), max = collider.Max();
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				if (direction[axis] == 0)
				{
					if (origin[axis] < min[axis] || origin[axis] > max[axis])
						exit = -1;
					continue;
				}
				float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			}
			if (enter >= 0 && enter <= exit && enter <= hitInfo.distance)
			{
				found = true;
				hitInfo.distance = enter;
				hitInfo.point = origin + direction * enter;
			}
		}
		return found;
	}

	// OnTriggerEnter and OnTriggerExit to both objects when an overlap with a trigger in it starts or ends.
	internal static void SendTriggers()
	{
		List<Collider> live = Live();
		HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
		// Here any overlapping pair with a trigger gets the messages, whereas Unity also needs a
		// Rigidbody on one of the two.
		for (int i = 0; i < live.Count; i++)
			for (int j = i + 1; j < live.Count; j++)
				if ((live[i].isTrigger || live[j].isTrigger) && Overlap(live[i].Min(), live[i].Max(), live[j].Min(), live[j].Max(), -1, 0))
					now.Add((live[i], live[j]));
		foreach ((Collider a, Collider b) in now)
			if (!touching.Contains((a, b)))
				Send("OnTriggerEnter", a, b);
		foreach ((Collider a, Collider b) in touching)
			if (!now.Contains((a, b)))
				Send("OnTriggerExit", a, b);
		touching = now;
	}

	static void Send(string message, Collider a, Collider b)
	{
		a.gameObject.SendMessage(message, b);
		b.gameObject.SendMessage(message, a);
	}
}
