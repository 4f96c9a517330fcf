/*
 * Starts Umeng analytics and turns on logging in Start, then draws two buttons that report
 * starting or finishing a level.
 */
using UnityEngine;
using Umeng;

public class Example : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Analytics.StartWithAppKeyAndChannelId("app key", "App Store");
		Analytics.SetLogEnabled(true);
	}
	
	void OnGUI() 
	{
		if (GUI.Button(new Rect(150, 100, 500, 100), "StartLevel")) 
		{
			GA.StartLevel("your level name");
		}
		
		if (GUI.Button(new Rect(150, 300, 500, 100), "FinishLevel")) 
		{
			GA.FinishLevel("your level name");
		}
	}
}
