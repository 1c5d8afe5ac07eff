/*
 * Runs the game session: it switches the menu panels, tracks how far the player has gone along z,
 * asks the LevelGenerator for more track as the player advances, and keeps the best distance and
 * unlocked levels in PlayerPrefs. Start sets up the first panels, Play opens level select,
 * SelectLevel starts the run, and Update watches for the finish distance and Escape. GameOver and
 * Finish are called from outside when a run ends. Restart reloads the Game scene, so Start resets
 * everything.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	private static GameController instance;
	public Text lblFPS;
	public Transform player;
	public LevelGenerator generator;

	private float lasGeneratedDist;

	public RectTransform gameOverMenu;
	public bool gameOver;
	public Text lblDist;
	public Text lblBest;

	public RectTransform startPanel;
	public RectTransform levelSelectPanel;
	public RectTransform gamePanel;
	public RectTransform pausePanel;
	public RectTransform tutorialPanel;
	public RectTransform levelDonePanel;


	private bool paused;

	private bool tutorial = true;

	public Building tutorialBuilding;

	private bool started;

	private bool finish;
	public float targetDistance = -1;

	private int currLevel;

	/// <summary>
	/// Creates a bare GameController if none has registered yet; that object has none of its
	/// inspector references set.
	/// </summary>
	public static GameController Instance()
	{
		if(instance == null)
		{
			GameObject gameControllerObject = new GameObject("GameController");
			instance = gameControllerObject.AddComponent<GameController>();
		}
		return instance;
	}
	/// <summary>
	/// The first instance stays the singleton; any later one removes only its own component.
	/// </summary>
	void Awake()
	{
		if(instance != null)
		{
			Destroy(this);
		}
		else
		{
			instance = this;
		}
		}

	// Use this for initialization
	void Start () {
		Debug.Log("GameController start");
		OpenLevels();
		// FirstTime stays 0 until SelectLevel has run once, so the tutorial shows only on the
		// first launch.
		tutorial = PlayerPrefs.GetInt("FirstTime") == 0;
		if(tutorial)
		{
			// In tutorial mode, generation starts 37.5 m in, after the tutorial building;
			// otherwise it starts at 0 and that building is hidden.
			lasGeneratedDist = 37.5f;
		}
		else{
			tutorialBuilding.gameObject.SetActive(false);
		}
		lasGeneratedDist = generator.Generate(lasGeneratedDist);
		gameOver = false;
		gameOverMenu.gameObject.SetActive(false);
		startPanel.gameObject.SetActive(true);
		levelSelectPanel.gameObject.SetActive(false);
		gamePanel.gameObject.SetActive(false);
		pausePanel.gameObject.SetActive(false);
		tutorialPanel.gameObject.SetActive(false);
		levelDonePanel.gameObject.SetActive(false);
		int best = PlayerPrefs.GetInt("Best");
		lblBest.text = "Best result "+best+" m";
		paused = false;
		started = false;
		Time.timeScale = 1;

	}

	public void OpenLevels()
	{
		LevelIcon[] icons = levelSelectPanel.GetComponentsInChildren<LevelIcon>();
		// The loop starts at 1, so the first icon keeps its scene setup and is neither numbered
		// nor locked here.
		for(int i=1;i<icons.Length;i++)
		{
			icons[i].Set(i);
			if(PlayerPrefs.GetInt("level"+i,0)==1)
			{
				icons[i].UnLock();
			}
			else
			{
				icons[i].Lock ();
			}
		}
	}
	
	private float frameTime = 1;

	// Update is called once per frame
	void Update () {
		// Smoothed frame time: each frame it moves 10% toward the latest delta, so at a steady
		// 0.016 s it settles near 62 fps.
		frameTime = 0.9f*frameTime + 0.1f * Time.deltaTime;
		int fps = (int)(1/frameTime);
		lblFPS.text = fps.ToString();

		float dist = player.position.z;
		lblDist.text = "Distance "+((int)dist)+" m";

		if(!finish && targetDistance>0 && dist > targetDistance)
		{
			Debug.Log ("Finish!");
			Finish();
			finish = true;
		}

		// Keeps generated track at least 40 m ahead: once z passes the end minus 40, Generate
		// extends the track and returns the new end.
		if(player.position.z > lasGeneratedDist -40)
		{
			lasGeneratedDist = generator.Generate(lasGeneratedDist);
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!started)
			{
				Application.Quit();
			}
			else if(paused || gameOver)
			{
				Restart();
			}
			else
			{
				Pause();
			}
		}
	}
	
	
	public void Restart()
	{
		Application.LoadLevel("Game");
	}


	public void GameOver()
	{
		Debug.Log ("GameOver");
		gameOver = true;
		gameOverMenu.gameObject.SetActive(true);
		gamePanel.gameObject.SetActive(false);
		int dist = (int)player.position.z;
		int best = PlayerPrefs.GetInt("Best");
		if(dist > best)
		{
			best = dist;
		}
		PlayerPrefs.SetInt("Best",best);
		}

	public void SelectLevel(int l)
	{
		currLevel = l;
		levelSelectPanel.gameObject.SetActive(false);
		// Level l ends at (l+1)*100 m, so l=2 gives 300 m; from 5 up, -1 turns off the finish
		// check in Update.
		targetDistance = (l+1)*100;
		if(l>=5)
		{
			targetDistance = -1;
		}

		if(tutorial)
		{
			tutorialPanel.gameObject.SetActive(true);
		}
		else
		{
			gamePanel.gameObject.SetActive(true);
		}
		startPanel.gameObject.SetActive(false);
		player.GetComponent<Animator>().SetTrigger("Run");
		PlayerPrefs.SetInt("FirstTime",1);
		tutorial = false;
		started = true;
	}

	public void Play()
	{
		startPanel.gameObject.SetActive(false);
		levelSelectPanel.gameObject.SetActive(true);
	}

	public void Pause()
	{
		paused = !paused;
		if(paused)
		{
			// A timeScale of 0 freezes time-based motion while the pause panel shows.
			Time.timeScale = 0;
			pausePanel.gameObject.SetActive(true);
		}
		else
		{
			Time.timeScale = 1;
			pausePanel.gameObject.SetActive(false);
		}
		}

	public void Finish()
	{
		player.GetComponent<Animator>().SetTrigger("Idle");
		levelDonePanel.gameObject.SetActive(true);
		// Unlocks the next level: finishing level 0 writes level1=1, which OpenLevels reads after
		// the next reload.
		currLevel++;
		PlayerPrefs.SetInt("level"+currLevel,1);
	}
}
