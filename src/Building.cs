using UnityEngine;

public class Building : MonoBehaviour {

	public float length;
	/// <summary>
	/// Still serialized, only hidden from the Inspector.
	/// </summary>
	[HideInInspector]
	public int type;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
