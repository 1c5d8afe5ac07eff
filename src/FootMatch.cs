using UnityEngine;

/// <summary>
/// Marker component; FootSensor looks for it on colliders it touches.
/// </summary>
public class FootMatch : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
