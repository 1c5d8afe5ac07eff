/*
 * One button in the level select panel: GameController.OpenLevels numbers it with Set and locks or
 * unlocks it, and Click starts its level through the GameController singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIcon : MonoBehaviour {

	public Image lockIcon;
	public Text lblNum;
	public Button button;
	public int level;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Set(int l)
	{
		level = l;
		// Levels are shown counting from 1, so level 0 reads 1.
		lblNum.text = (l+1).ToString();
	}

	public void Lock()
	{
		lblNum.gameObject.SetActive(false);
		lockIcon.gameObject.SetActive(true);
		button.interactable = false;
	}

	public void UnLock()
	{
		lblNum.gameObject.SetActive(true);
		lockIcon.gameObject.SetActive(false);
		button.interactable = true;
	}

	public void Click()
	{
		GameController.Instance().SelectLevel(level);
	}
}
