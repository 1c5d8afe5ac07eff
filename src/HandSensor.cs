using UnityEngine;

public class HandSensor : MonoBehaviour {

	public ParkourController controller;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// An entered HandMatchLow or HandMatchHigh becomes the controller's low or high hold.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		HandMatchLow low = other.GetComponent<HandMatchLow>();
		if(low != null)
		{
			controller.handMatchLow = low.gameObject.transform;
		}
		HandMatchHigh high = other.GetComponent<HandMatchHigh>();
		if(high != null)
		{
			controller.handMatchHigh = high.gameObject.transform;
		}
	}

	/// <summary>
	/// An exit clears the hold that the collider carried.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		if(other.GetComponent<HandMatchLow>() != null)
		{
			controller.handMatchLow = null;
		}
		if(other.GetComponent<HandMatchHigh>() != null)
		{
			controller.handMatchHigh = null;
		}
	}
}
