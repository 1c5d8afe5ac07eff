using UnityEngine;

//Scriptable objects are serializable ScriptableObject class that can be used to store settings in
//the Unity project
public class UnityAdsSettings : ScriptableObject 
{
	//Default game IDs used until real ones are entered
	public const string defaultIosGameId = "YOUR_IOS_GAME_ID";
	public const string defaultAndroidGameId = "YOUR_ANDROID_GAME_ID";
	
	//ID's can be stored as strings
	public string iosGameId;
	public string androidGameId;

	public bool showInfoLogs;
	public bool showDebugLogs;

	public bool enableTestMode = true;

	//Warning and error messages can be disabled for publishing ready app, but are enabled by default
	public bool showWarningLogs = true;
	public bool showErrorLogs = true;

	/// <summary>
	/// Unity fills serialized fields after construction, so values saved in the asset replace these
	/// defaults.
	/// </summary>
	public UnityAdsSettings()
	{
		//The constructor sets the iosGameId and AndroidGameId to the defaults
		iosGameId = defaultIosGameId;
		androidGameId = defaultAndroidGameId;
		
	}
	
}
