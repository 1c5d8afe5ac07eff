// A plain stand-in for the Unity engine: the animator's parameters and state. The host plays the states and
// moves the body; there is no skeleton, so a matched hand stands for the root.
using System.Collections.Generic;

namespace UnityEngine;

public class Animator : Behaviour
{
	Dictionary<string, bool> bools = new Dictionary<string, bool>();
	Dictionary<string, float> floats = new Dictionary<string, float>();
	string state;
	bool matched;

	public int layerCount => 1;
	public void SetLayerWeight(int layerIndex, float weight) { }
	public void SetBool(string name, bool value) => bools[name] = value;
	public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
	public void SetTrigger(string name) => SetBool(name, true);
	public void ResetTrigger(string name) => SetBool(name, false);
	public void SetFloat(string name, float value) => floats[name] = value;
	public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
	public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPath = state };

	public void Play(string stateName)
	{
		state = stateName;
		matched = false;
	}

	// Moves the root onto the target at the first call in a state; later calls join the match in progress.
	public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
	{
		if (!matched)
			transform.position += Vector3.Scale(matchPosition - transform.position, weightMask.positionXYZWeight);
		matched = true;
	}
}

public struct AnimatorStateInfo
{
	internal string fullPath;
	public bool IsName(string name) => name == fullPath;
}

public enum AvatarTarget { RightHand }

public struct MatchTargetWeightMask
{
	public Vector3 positionXYZWeight;
	public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) => this.positionXYZWeight = positionXYZWeight;
}
