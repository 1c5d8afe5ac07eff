// The host's stand-in for the runner's animator controller asset and its clips, which are art: the states and
// parameters that the scripts name, root motion, curves and the Run clip's event. Its numbers are placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RunnerAnimator
{
	// Length in s, forward speed in m/s, jump arc height in m, climb in m/s, the Velocity curve, the head bone's height.
	record Clip(float length, float speed, float arc = 0, float climb = 0, float velocity = 6, float head = 1.7f);

	static readonly Dictionary<string, Clip> clips = new Dictionary<string, Clip>
	{
		["Idle"] = new Clip(0, 0, velocity: 0),
		["Run"] = new Clip(0, 6),
		["VaultL"] = new Clip(0.5f, 6, climb: -3),
		["JumpUpL"] = new Clip(0.5f, 6),
		["JumpFrontL"] = new Clip(1, 6, arc: 1.2f, velocity: 11),
		["JumpL"] = new Clip(0.7f, 6, arc: 1),
		["SlideL"] = new Clip(0.8f, 6, head: 0.8f),
		["Fall"] = new Clip(0, 6),
	};
	static readonly string[] moves = { "Vault", "VaultL", "JumpUp", "JumpUpL", "JumpFront", "JumpFrontL", "Jump", "JumpL", "Slide", "SlideL", "Fall", "Fall" };
	public static string state;
	static float time;

	public static void Enter(string next)
	{
		state = next;
		time = 0;
		GameScene.animator.Play("Base Layer." + next);
	}

	public static void Step()
	{
		Animator animator = GameScene.animator;
		ParkourController runner = GameScene.runner;
		if (animator.GetBool("Idle") || animator.GetBool("Run"))
		{
			string next = animator.GetBool("Idle") ? "Idle" : "Run";
			animator.ResetTrigger("Idle");
			animator.ResetTrigger("Run");
			Enter(next);
		}
		else if (state == "Run")
		{
			for (int i = 0; i < moves.Length; i += 2)
				if (animator.GetBool(moves[i]))
				{
					Enter(moves[i + 1]);
					break;
				}
		}
		else if (state == "Fall" ? Physics.Raycast(runner.transform.position + Vector3.up * 0.5f, Vector3.down, out RaycastHit ground, 0.6f, ~0) : state != "Idle" && time >= clips[state].length)
			Enter("Run");

		Clip clip = clips[state];
		float before = time, dt = Time.deltaTime;
		time += dt;
		float rise = state == "Fall" ? -9.8f * time * dt : clip.climb * dt;
		if (clip.arc > 0)
			rise += clip.arc * (Arc(time / clip.length) - Arc(before / clip.length));
		animator.SetFloat("Velocity", clip.velocity);
		animator.SetFloat("HandMatchStart", 0.1f);
		animator.SetFloat("HandMatchEnd", 0.4f);
		runner.head.localPosition = new Vector3(0, clip.head, 0);
		Vector3 motion = new Vector3(0, rise, clip.speed * dt);
		CharacterController body = runner.GetComponent<CharacterController>();
		if (body.enabled)
			body.Move(motion);
		else
			runner.transform.position += motion;
		if (state == "Run")
			runner.CheckInAir();
	}

	static float Arc(float t)
	{
		return MathF.Sin(MathF.PI * Math.Min(t, 1));
	}
}
