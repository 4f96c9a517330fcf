using UnityEngine;

/// <summary>
/// Holds only a display duration; Start and Update do nothing.
/// </summary>
public class BombNoControl : MonoBehaviour
{
	//保持显示的时间
	public int showTime;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
