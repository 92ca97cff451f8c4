/*
 * Slides an object between its start position and that position plus offset_. Move sets the
 * direction, resets a 0-to-1 timer and plays a swish; Update advances the timer each frame and
 * snaps to the end at 1.
 */
using UnityEngine;

public class Movement : MonoBehaviour {
	public MainController mainController_;
	public Vector3 offset_ = new Vector3(0, 0, 0);

	public enum MoveState {None, MoveIntoView, MoveOutOfView};
	[System.NonSerialized] public Vector3 oriPos_;
	[System.NonSerialized] public MoveState moveState_;
	
	private float timer_;
	
	public bool isSlower_;
	private static float moveSpeed_ = 3.5f;
	private static float slowMoveSpeed_ = 1.8f;

	#region Monob func
	// Use this for initialization
	void Awake() {
		// Captured once, so offset_ is always measured from the starting position.
		oriPos_ = transform.position;
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		UpdateGUIMovement();
	
	}
	#endregion
	
	#region Movement functions
	void UpdateGUIMovement() {
		if(moveState_ != MoveState.None) {
			if(!isSlower_) {
				timer_ += Time.deltaTime * moveSpeed_;
			} else {
				timer_ += Time.deltaTime * slowMoveSpeed_;
			}
		
			Vector3 startPos = oriPos_;
			Vector3 endPos = oriPos_ + offset_;
			
			if(moveState_ == MoveState.MoveIntoView) {
				startPos = oriPos_ + offset_;
				endPos = oriPos_;
			}
			
			// Slerp treats both positions as vectors from the world origin, so the path curves; at
			// speed 3.5 the trip takes about 0.29 s, at 1.8 about 0.56 s.
			transform.position = Vector3.Slerp(startPos, endPos, timer_);
			
			if(timer_ >= 1.0f) {
				transform.position = endPos;
				moveState_ = MoveState.None;
			}
		}
	}
	
	public void TeleportOutOfView() {
		transform.position = (oriPos_ + offset_);
	}
	
	public void Move(MoveState ms) {
		moveState_ = ms;
		timer_ = 0.0f;
		mainController_.audio.PlayOneShot(mainController_.swishSound_);
	}
	#endregion
}
