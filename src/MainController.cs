/*
 * Holds the game state and difficulty mode shared with the other controllers, plus the sound clips
 * they play through this object's audio. On start, it keeps the device screen from sleeping.
 */
using UnityEngine;
using System;

public class MainController : MonoBehaviour
{
	public enum GameState
	{
		Menu,
		Instructions,
		Credits,
		InputtingPlayerNames,
		Playing,
		Scoring
	}
	
	public enum GameMode
	{
		Easy,
		Normal,
		Difficult	
	}
	
	/// <summary>
	/// GameController reads this to decide which input to handle and writes Playing when a game
	/// starts.
	/// </summary>
	[NonSerialized]public GameState gameState_;
	[NonSerialized]public GameMode gameMode_ = GameMode.Normal;
	
	public AudioClip buttonClickSound_;
	public AudioClip buttonClickSound2_;
	public AudioClip buttonClickSound3_;
	public AudioClip endSound_;
	public AudioClip scoreSound_;
	public AudioClip skipSound_;
	public AudioClip timerSound_;
	public AudioClip swishSound_;
	public AudioClip wordAppearSound_;
	public AudioClip purchaseSound_;
	
	public bool demoVersion_;
	
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Update()
	{
	}
}
