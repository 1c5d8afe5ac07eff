/*
 * Drives the parkour runner through an Animator. Jump turns a swipe or key into a one-shot bool,
 * and Update clears that bool once the matching base-layer state is entered, then fits the
 * CharacterController capsule to the pose. Hand and foot targets decide which move Jump chooses
 * and where MatchTarget puts the right hand; FootSensor sets footMatch. Update also averages
 * forward speed over ten frames to end the game when the runner stalls, and pulls the runner back
 * toward x=0. CheckInAir casts a ray down and starts the Fall state when no ground is near.
 */
using UnityEngine;

public class ParkourController : MonoBehaviour
{
	protected Animator animator;
	
	public float DirectionDampTime = .25f;
	public bool ApplyGravity = true;
	
	public Transform handMatchHigh;
	public Transform handMatchLow;
	public Transform footMatch;

	private CharacterController characterController;
	private float baseCapsuleHeight;

	public Transform head;
	public Transform leftFoot;
	public Transform rightFoot;

	private bool running = true;
	private bool falling;

	public bool IsRunning()
	{
		return running;
		}

	public GameController gameController;


	/// <summary>
	/// Ring buffer of the last ten per-frame z speeds; ind is the next slot to overwrite.
	/// </summary>
	private float[] speeds;

	private int ind=0;
	private float lastZ;

	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
		if (animator.layerCount >= 2)
		{
			animator.SetLayerWeight(1, 1);
		}


		characterController = GetComponent<CharacterController>();
		if (characterController)
		{
			baseCapsuleHeight = characterController.height;
		}

		speeds = new float[10];
		lastZ = transform.position.z;
	}

	
	// Update is called once per frame
	void Update ()
	{
		// Speed is the z change over this frame's time, so 0.1 m in 0.02 s stores 5 m/s. The
		// average divides by ten, so the zero-filled slots pull it down for the first ten frames.
		speeds[ind] = (transform.position.z-lastZ)/Time.deltaTime;
		lastZ = transform.position.z;
		ind = (ind+1)%speeds.Length;

		float avSpeed = 0;
		for(int i=0;i<speeds.Length;i++)
		{
			avSpeed += speeds[i];
		}
		avSpeed /= speeds.Length;

		// After game over, only the Fall flag is cleared so no new fall starts; input, capsule
		// updates and centering stop.
		if(gameController.gameOver)
		{
			animator.SetBool("Fall",false);
			return;
		}

		if(Input.GetKeyDown(KeyCode.Q))
		{
			Jump(2);
		}
		if(Input.GetKeyDown(KeyCode.P))
		{
			Jump(1);
		}


		if (animator)
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

			// While falling, the capsule follows the pose, and its center moves 10% of the way to
			// the head/feet midpoint each frame to damp jitter.
			if(info.IsName("Base Layer.Fall"))
			{
				running = false;
				float lowY = leftFoot.position.y;
				float highY = head.position.y;
				// Height is the span of head and feet plus 0.15, e.g. 1.7 and 0.1 give 1.75.
				float topY = Mathf.Max(Mathf.Max(lowY,highY),rightFoot.position.y);
				float bottomY = Mathf.Min(Mathf.Min(lowY,highY),rightFoot.position.y);
				float height = topY-bottomY+0.15f;
				float ypos = 0.9f*characterController.center.y+0.1f*(((topY+bottomY)/2)-transform.position.y);
				characterController.height = height;
				characterController.center = new Vector3(0,ypos,0);
				animator.SetBool("Fall",false);
			}
			else
			{
				// falling is cleared whenever the state is not Fall, so the early return below
				// happens only after Fall has been entered following CheckInAir.
				falling = false;
			}

			if(falling)
			{
				return;
			}
			running = true;


			if(info.IsName("Base Layer.Run"))
			{
				// Run restores the base capsule with its bottom at the transform origin and its
				// center at half height.
				characterController.height = baseCapsuleHeight;
				characterController.center = new Vector3(0,baseCapsuleHeight/2,0);
				// Stall check: past z=5, an average below 2 m/s while in Run ends the game.
				if(transform.position.z>5 && avSpeed<2)
				{
				gameController.GameOver();
				animator.SetTrigger("Idle");
				}
			}
			if (info.IsName("Base Layer.JumpL") || info.IsName("Base Layer.JumpR"))
			{
				running = false;
				float lowY = leftFoot.position.y;
				float highY = head.position.y;
				float topY = Mathf.Max(Mathf.Max(lowY,highY),rightFoot.position.y);
				float bottomY = Mathf.Min(Mathf.Min(lowY,highY),rightFoot.position.y);
				float height = topY-bottomY+0.15f;
				// Jumps move the center halfway each frame, faster than the 10% used by the other
				// states.
				float ypos = 0.5f*characterController.center.y+0.5f*(((topY+bottomY)/2)-transform.position.y);
				characterController.height = height;
				characterController.center = new Vector3(0,ypos,0);
				animator.SetBool("Jump",false);
			}
			if (info.IsName("Base Layer.JumpFrontL") || info.IsName("Base Layer.JumpFrontR"))
			{
				running = false;
				float lowY = leftFoot.position.y;
				float highY = head.position.y;
				float topY = Mathf.Max(Mathf.Max(lowY,highY),rightFoot.position.y);
				float bottomY = Mathf.Min(Mathf.Min(lowY,highY),rightFoot.position.y);
				float height = topY-bottomY+0.15f;
				float ypos = 0.9f*characterController.center.y+0.1f*(((topY+bottomY)/2)-transform.position.y);
				characterController.height = height;
				characterController.center = new Vector3(0,ypos,0);
				float vel = animator.GetFloat("Velocity");
				// If the animation's Velocity is higher than the controller's actual z speed, the
				// shortfall is added as extra forward movement for this frame.
				if(vel>characterController.velocity.z)
				{
					characterController.Move(new Vector3(0,0,(vel-characterController.velocity.z)*Time.deltaTime));
				}
				animator.SetBool("JumpFront",false);
			}
			if (info.IsName("Base Layer.JumpUpL") || info.IsName("Base Layer.JumpUpR"))
			{
				running = false;
				// The controller is disabled so the climb moves without capsule collisions; the
				// else below turns it back on for every other state.
				characterController.enabled = false;
				float lowY = leftFoot.position.y;
				float highY = head.position.y;
				float topY = Mathf.Max(Mathf.Max(lowY,highY),rightFoot.position.y);
				float bottomY = Mathf.Min(Mathf.Min(lowY,highY),rightFoot.position.y);
				float height = topY-bottomY+0.15f;
				float ypos = 0.9f*characterController.center.y+0.1f*(((topY+bottomY)/2)-transform.position.y);
				characterController.height = height;
				characterController.center = new Vector3(0,ypos,0);
				animator.SetBool("JumpUp",false);

				if(handMatchHigh != null)
				{
					// Pulls the right hand to the high target's position, with rotation weight 0,
					// between the normalized times given by the HandMatchStart and HandMatchEnd
					// curves.
					animator.MatchTarget(handMatchHigh.position,handMatchHigh.rotation,AvatarTarget.RightHand,new MatchTargetWeightMask(new Vector3(1,1,1),0), animator.GetFloat("HandMatchStart"),animator.GetFloat("HandMatchEnd"));
				}
			}
			else
			{
				characterController.enabled = true;
			}
			if(info.IsName("Base Layer.SlideL") || info.IsName("Base Layer.SlideR"))
			{
				running = false;
				float lowY = leftFoot.position.y;
				float highY = head.position.y;
				float topY = Mathf.Max(Mathf.Max(lowY,highY),rightFoot.position.y);
				float bottomY = Mathf.Min(Mathf.Min(lowY,highY),rightFoot.position.y);
				float height = topY-bottomY+0.15f;
				float ypos = 0.9f*characterController.center.y+0.1f*(((topY+bottomY)/2)-transform.position.y);
				characterController.height = height;
				characterController.center = new Vector3(0,ypos,0);

				animator.SetBool("Slide",false);
			}
			if(info.IsName("Base Layer.VaultL") || info.IsName("Base Layer.VaultR"))
			{
				running = false;
				float lowY = leftFoot.position.y;
				float highY = head.position.y;
				float topY = Mathf.Max(Mathf.Max(lowY,highY),rightFoot.position.y);
				float bottomY = Mathf.Min(Mathf.Min(lowY,highY),rightFoot.position.y);
				float height = topY-bottomY+0.15f;
				float ypos = 0.9f*characterController.center.y+0.1f*(((topY+bottomY)/2)-transform.position.y);
				characterController.height = height;
				characterController.center = new Vector3(0,ypos,0);

				animator.SetBool("Vault",false);
				if(handMatchLow != null)
				{
					// The same hand matching for the vault, against the low target.
					animator.MatchTarget(handMatchLow.position,handMatchLow.rotation,AvatarTarget.RightHand,new MatchTargetWeightMask(new Vector3(1,1,1),0), animator.GetFloat("HandMatchStart"),animator.GetFloat("HandMatchEnd"));
				}
			}
			animator.SetFloat("Speed",1);
		}
		// Corrects sideways drift: when |x| is over 0.02, it moves back by x along -right, so
		// x=0.3 with right along +x moves -0.3 onto the center line.
		if(characterController.enabled)
		{
			if(Mathf.Abs(transform.position.x)>0.02f)
			{
				characterController.Move(-transform.right*transform.position.x);
			}
		}

	}
	
	public void CheckInAir()
	{
		bool grounded = true;
		Vector3 p = characterController.transform.position+characterController.center;
		RaycastHit hit;
		// The ray ignores the Sensor layer, so trigger sensors don't count as ground.
		int layerMask = ~(1 << LayerMask.NameToLayer("Sensor"));
		if(Physics.Raycast(p,Vector3.down, out hit, 100,layerMask))
		{
			Debug.DrawLine(p,hit.point,Color.red);
			// Grounded if the hit is within half the capsule height plus 0.5; a height of 1.8
			// gives 1.4 m from the center.
			float groundReach = 0.5f+characterController.height/2;
			if(hit.distance<groundReach)
			{
				grounded = true;
			}
			else{
				grounded = false;
				}
		}
		else{
			grounded = false;
		}
		if(!grounded)
		{
			// Setting falling also makes Jump ignore input until Update clears it.
			animator.SetBool("Fall",true);
			falling = true;
		}
	}

	public void Jump(int mode)
	{
		if(gameController.gameOver)
		{
			return;
		}
		if(falling)
		{
			return;
		}
		if(animator == null)
		{
			return;
		}
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		// Input acts only from Run. Mode 1 picks by target priority: a vault for a low target, a
		// climb for a high target, a front jump for a foot target, else a plain jump. Mode 2
		// always slides.
		if(info.IsName("Base Layer.Run"))
		{
			if(mode==1)
			{
				if(handMatchLow!=null)
				{
					animator.SetBool("Vault",true);
				}
				else if(handMatchHigh!=null)
				{
					animator.SetBool("JumpUp",true);
				}
				else if(footMatch!=null)
				{
					animator.SetBool("JumpFront",true);
				}
				else{
					animator.SetBool("Jump",true);
				}
			}
			if(mode==2)
			{
				animator.SetBool("Slide",true);
			}
		}
		else if(info.IsName("Base Layer.Idle"))
		{

		}
	}
}
