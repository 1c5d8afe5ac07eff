/*
 * Drive the example as a player at the console would, through Commands.Execute, and check the
 * outcome through Commands.Line, GameScene's static references, PlayerPrefs and
 * RunnerAnimator.state. The scene and the engine keep their state in statics. xUnit builds a new
 * class instance for each test, so the constructor resets prefs, the random seed and the quit flag
 * and loads the scene afresh. A test that needs a returning player writes prefs and loads the
 * scene again. The helpers advance the game one command at a time, and RunUntil swipes up whenever
 * a hold is sensed during Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's "Game" scene from cleared PlayerPrefs and a seeded track, and drives it as the example does.
public class GameTests
{
	GameController game => GameScene.controller;
	ParkourController runner => GameScene.runner;
	Animator animator => GameScene.animator;
	Vector3 body => runner.transform.position;

	public GameTests()
	{
		// Done before Start, so the scene's scripts read empty prefs and Random gives the same
		// sequence in every test.
		PlayerPrefs.DeleteAll();
		Random.InitState(0);
		Host.quitRequested = false;
		Commands.Start();
	}

	// The later visit: the tutorial is over and levels up to `unlocked` are open.
	static void Revisit(int unlocked = 0)
	{
		PlayerPrefs.SetInt("FirstTime", 1);
		// Revisit(3) sets level1 and level2, and the first test then expects icons 1 to 3 to be
		// open; the default of 0 sets none.
		for (int i = 1; i < unlocked; i++)
			PlayerPrefs.SetInt("level" + i, 1);
		Commands.Start();
	}

	static string Do(params string[] commands)
	{
		string line = null;
		foreach (string command in commands)
			line = Commands.Execute(command);
		return line;
	}

	static void PlayLevel1(params string[] then)
	{
		Do("click play", "click level 1");
		Do(then);
	}

	static string[] Visible() => GameScene.panels.Where(p => p.gameObject.activeInHierarchy).Select(p => p.gameObject.name).ToArray();

	/// <summary>
	/// Copies lie at x 0 while the prefabs stay at x 100 to 140; FindObjectsOfType skips inactive
	/// objects, so blocks taken off the track drop out.
	/// </summary>
	static Building[] Track() => Object.FindObjectsOfType<Building>().Where(b => b.transform.position.x == 0 && b != GameScene.controller.tutorialBuilding).OrderBy(b => b.transform.position.z).ToArray();

	// Runs frames until done, swiping up at each sensed hold when `swipe`.
	void RunUntil(System.Func<bool> done, bool swipe = true)
	{
		for (int frame = 0; !done(); frame++)
		{
			Assert.True(frame < 5000);
			bool hold = runner.footMatch || runner.handMatchLow || runner.handMatchHigh;
			// Swipes only in Run, because RunnerAnimator.Step starts moves from that state alone.
			Do(swipe && hold && RunnerAnimator.state == "Run" ? "swipe up" : "frames 1");
		}
	}

	[Fact]
	public void StartScreenShowsTheBestAndTheOpenLevels()
	{
		Assert.Equal(new[] { "start" }, Visible());
		Assert.Contains("Best result 0 m | levels 1 locked locked locked locked locked |", Commands.Line());
		Assert.True(game.tutorialBuilding.gameObject.activeSelf);
		// The tutorial block runs 37.5 m from z 0, so the first track block starts at 37.5; on a
		// revisit the tutorial block is hidden and the track starts at z 0.
		Assert.Equal(37.5f, Track()[0].transform.position.z);
		PlayerPrefs.SetInt("Best", 42);
		Revisit(3);
		Assert.Contains("Best result 42 m | levels 1 2 3 locked locked locked |", Commands.Line());
		Assert.False(game.tutorialBuilding.gameObject.activeSelf);
		Assert.Equal(0, Track()[0].transform.position.z);
	}

	[Fact]
	public void PlayOpensLevelSelect()
	{
		Do("click play");
		Assert.Equal(new[] { "levels" }, Visible());
	}

	[Fact]
	public void OpenLevelIconStartsItsLevelAndALockedOneDoesNothing()
	{
		// A locked icon's click returns before any frame runs, so the target stays -1.
		Assert.Equal("the level 2 button is hidden or locked", Do("click play", "click level 2"));
		Assert.Equal(-1, game.targetDistance);
		Do("click level 1");
		Assert.Equal(100, game.targetDistance);
		Assert.Equal(new[] { "tutorial" }, Visible());
		Assert.Equal("Run", RunnerAnimator.state);
		Assert.Equal(1, PlayerPrefs.GetInt("FirstTime"));
	}

	[Fact]
	public void LaterRunsShowTheGamePanelAndTheSixthLevelIsEndless()
	{
		Revisit(6);
		Do("click play", "click level 6");
		Assert.Equal(new[] { "game" }, Visible());
		Assert.Equal(-1, game.targetDistance);
	}

	[Fact]
	public void RunningUpdatesLabelsAndLaysTrack40MetresAhead()
	{
		Revisit();
		PlayLevel1();
		// This is the end of the third block. Once six blocks are laid, the body is expected
		// within 0.2 m past the point 40 m before that end, a window wider than one Run frame's 6
		// × 0.02 = 0.12 m.
		float end = Track()[2].transform.position.z + Track()[2].length;
		RunUntil(() => Track().Length == 6);
		Assert.InRange(body.z, end - 40, end - 39.8f);
		Assert.Equal("Distance " + (int)body.z + " m", game.lblDist.text);
		Assert.Equal("49", game.lblFPS.text);
	}

	[Fact]
	public void TrackKeepsSixBlocksEndToEndAndReusesTheOldest()
	{
		LevelGenerator generator = GameScene.generator;
		Building[] first = Track();
		float end = generator.Generate(first[2].transform.position.z + first[2].length);
		Assert.Equal(end, Track()[5].transform.position.z + Track()[5].length);
		end = generator.Generate(end);
		Building[] placed = Track();
		Assert.Equal(6, placed.Length);
		for (int i = 1; i < placed.Length; i++)
			Assert.Equal(placed[i - 1].transform.position.z + placed[i - 1].length, placed[i].transform.position.z);
		Assert.All(first, b => Assert.False(b.gameObject.activeSelf));
		// Calls Generate at most ten more times, waiting for a block from the first set to be
		// placed again.
		for (int batch = 0; batch < 10 && !first.Any(b => b.gameObject.activeSelf); batch++)
			end = generator.Generate(end);
		Assert.Contains(first, b => b.gameObject.activeSelf);
		// Five prefabs give indices 0 to 4, so index 5 is expected to be null.
		Assert.Null(generator.GetBuilding(5));
	}

	[Fact]
	public void PassingTheTargetFinishesAndUnlocksTheNextLevelOnce()
	{
		PlayLevel1();
		RunUntil(() => game.levelDonePanel.gameObject.activeSelf);
		float stop = body.z;
		Do("frames 50");
		Assert.Equal(stop, body.z);
		Assert.Equal("Idle", RunnerAnimator.state);
		Assert.Equal(0, PlayerPrefs.GetInt("level2"));
		Assert.Contains("levels 1 2 locked", Do("click restart"));
	}

	[Fact]
	public void BlockedRunnerEndsTheRunAndKeepsTheBest()
	{
		PlayLevel1();
		RunUntil(() => game.gameOver, swipe: false);
		Assert.Equal(new[] { "tutorial", "over" }, Visible());
		Assert.Equal((int)body.z, PlayerPrefs.GetInt("Best"));
		PlayerPrefs.SetInt("Best", 1000);
		game.GameOver();
		Assert.Equal(1000, PlayerPrefs.GetInt("Best"));
	}

	[Fact]
	public void PauseButtonAndEscapeTogglePause()
	{
		Revisit();
		PlayLevel1("click pause");
		// With timeScale 0, each RunFrame sets deltaTime to 0, so the five frames below should
		// leave the body where it is.
		Assert.Equal(0, Time.timeScale);
		float z = body.z;
		Do("frames 5");
		Assert.Equal(z, body.z);
		Assert.Equal(new[] { "game", "pause" }, Visible());
		Do("click pause");
		Assert.Equal(new[] { "game" }, Visible());
		Do("key escape");
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void RestartButtonOrEscapeWhenPausedOrOverReloadsAndEscapeBeforeALevelQuits()
	{
		// Escape pauses, then escape while paused is expected to reload the scene to the start
		// panel with timeScale back at 1.
		PlayLevel1("key escape", "key escape");
		Assert.Equal(new[] { "start" }, Visible());
		Assert.Equal(1, Time.timeScale);
		PlayLevel1();
		game.GameOver();
		Do("click restart");
		Assert.Equal(new[] { "start" }, Visible());
		Assert.False(Host.quitRequested);
		Do("key escape");
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void SwipesAndKeysJumpAndSlide()
	{
		// Drags of 100 pixels either way are expected to start no move, while the 200 of swipe up
		// or down does.
		PlayLevel1("swipe 100", "swipe -100");
		Assert.Equal("Run", RunnerAnimator.state);
		string[] moves = { "swipe up", "JumpL", "swipe down", "SlideL", "key p", "JumpL", "key q", "SlideL" };
		for (int i = 0; i < moves.Length; i += 2)
		{
			Do(moves[i]);
			Assert.Equal(moves[i + 1], RunnerAnimator.state);
			RunUntil(() => RunnerAnimator.state == "Run", swipe: false);
		}
	}

	[Fact]
	public void NoMoveOutsideRunWhileFallingOrAfterGameOver()
	{
		Do("swipe up");
		Assert.Equal("Idle", RunnerAnimator.state);
		PlayLevel1();
		// No roof lies under x 50, since roofs span x -2 to 2 on the track and 98 to 142 for the
		// prefabs, so CheckInAir is expected to set Fall.
		runner.transform.position = new Vector3(50, 0, 1);
		runner.CheckInAir();
		Assert.True(animator.GetBool("Fall"));
		runner.Jump(1);
		Assert.False(animator.GetBool("Jump"));
		Do("frames 1");
		runner.transform.position = new Vector3(0, 0, 1);
		game.GameOver();
		runner.Jump(1);
		Assert.False(animator.GetBool("Jump"));
	}

	[Fact]
	public void SensorsSetAndClearTheHolds()
	{
		// One collider carries all three match components and is sent straight to each sensor,
		// without any physics overlap.
		GameObject marker = new GameObject("Marker", typeof(BoxCollider), typeof(FootMatch), typeof(HandMatchLow), typeof(HandMatchHigh));
		// The runner's only BoxColliders are the two sensors, because its CharacterController is
		// not a BoxCollider.
		foreach (BoxCollider sensor in runner.GetComponentsInChildren<BoxCollider>())
			sensor.gameObject.SendMessage("OnTriggerEnter", marker.GetComponent<BoxCollider>());
		Assert.True(runner.footMatch == marker.transform && runner.handMatchLow == marker.transform && runner.handMatchHigh == marker.transform);
		foreach (BoxCollider sensor in runner.GetComponentsInChildren<BoxCollider>())
			sensor.gameObject.SendMessage("OnTriggerExit", marker.GetComponent<BoxCollider>());
		Assert.True(runner.footMatch == null && runner.handMatchLow == null && runner.handMatchHigh == null);
	}

	[Fact]
	public void SwipeUpPrefersLowHoldThenHighThenFootThenPlainJump()
	{
		PlayLevel1();
		runner.handMatchLow = runner.handMatchHigh = runner.footMatch = runner.head;
		string[] moves = { "Vault", "JumpUp", "JumpFront", "Jump" };
		foreach (string move in moves)
		{
			runner.Jump(1);
			Assert.Equal(new[] { move }, moves.Where(animator.GetBool));
			animator.SetBool(move, false);
			// Clearing the hold that won lets the next Jump fall through to the next priority.
			if (runner.handMatchLow) runner.handMatchLow = null;
			else if (runner.handMatchHigh) runner.handMatchHigh = null;
			else runner.footMatch = null;
		}
	}

	[Fact]
	public void SensedHoldsStartAMatchedVaultAClimbAndALeap()
	{
		Revisit(6);
		Do("click play", "click level 6");
		RunUntil(() => RunnerAnimator.state == "VaultL");
		Vector3 hold = runner.handMatchLow.position;
		Do("frames 1");
		// The stub's MatchTarget moves the body toward the hold in one step on its first call, so
		// a frame later the body is expected within 0.2 m past it on z.
		Assert.InRange(body.z - hold.z, 0, 0.2f);
		RunUntil(() => RunnerAnimator.state == "JumpUpL");
		hold = runner.handMatchHigh.position;
		Do("frames 1");
		Assert.False(runner.GetComponent<CharacterController>().enabled);
		Assert.Equal(hold.y, body.y);
		RunUntil(() => RunnerAnimator.state == "JumpFrontL");
		float z = body.z;
		Do("frames 1");
		Assert.InRange(body.z - z, 0.2f, 0.25f);
	}

	[Fact]
	public void MovesShapeTheCapsuleAndRunRestoresIt()
	{
		CharacterController capsule = runner.GetComponent<CharacterController>();
		PlayLevel1("swipe down", "frames 1");
		Assert.False(animator.GetBool("Slide"));
		Assert.Equal(0.85f, capsule.height, 3);
		RunUntil(() => RunnerAnimator.state == "Run", swipe: false);
		// Set off-centre by 0.5 on x, to check that a Run frame recentres the body as well as
		// restoring the capsule.
		runner.transform.position = new Vector3(0.5f, 0, body.z);
		Do("frames 1");
		Assert.Equal(1.8f, capsule.height);
		Assert.Equal(0.9f, capsule.center.y);
		Assert.Equal(0, body.x, 3);
	}

	[Fact]
	public void RunnerWithNoGroundBelowFallsAndLands()
	{
		PlayLevel1();
		runner.transform.position = new Vector3(0, 3, 1);
		Do("frames 3", "swipe up");
		Assert.Equal("Fall", RunnerAnimator.state);
		RunUntil(() => RunnerAnimator.state == "Run", swipe: false);
		// Fall ends when a ray from 0.5 m above the feet hits ground within 0.6 m, so the feet
		// land at most 0.1 m above a roof top at y 0.
		Assert.InRange(body.y, -0.1f, 0.1f);
	}
}
