/*
 * A trigger that points the controller's footMatch at a FootMatch object it touches, and clears it
 * when any FootMatch leaves, so Jump can choose a front jump.
 */
using UnityEngine;

public class FootSensor : MonoBehaviour {

	public ParkourController controller;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		FootMatch match = other.GetComponent<FootMatch>();
		if(match != null)
		{
			controller.footMatch = match.gameObject.transform;
			}
		}

	void OnTriggerExit(Collider other)
	{
		FootMatch match = other.GetComponent<FootMatch>();
		if(match != null)
		{
			controller.footMatch = null;
		}
		}
}
