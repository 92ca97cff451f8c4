/*
 * Reveals an end-of-round word list one word at a time, then slides the back, replay and try-app
 * buttons in. Start orders the word TextMeshes by the number in their names. UpdateScore hides the
 * words, parks the buttons off screen and arms a countdown. Update, in the Scoring state only,
 * casts touch or mouse rays and drives that countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoringController : MonoBehaviour {
	public MainController mainController_;
	public GameController gameController_;
		
	public Transform guiWordParent_;
	public TextMesh scoreGuiText_;
	private List<TextMesh> guiWordList_ = new List<TextMesh>();
	private float wordsOnTheLeftOriginalX_;
	
	public Transform guiWordHighlight_;
	
	public TextMesh descriptionText_;
	public Transform descriptionBgTrans_;
		
	public Movement backButtonMovement_;
	public Movement replayButtonMovement_;
	public Movement tryAppButtonMovement_;
	
	private float numWords_ = 0;
	private float wordAppearTimer_ = -1.0f;
	private float wordAppearTimerFirst_ = 1.0f;
	private float wordAppearTimerMax_ = 0.5f;
	
	private bool wordsAppearing_ = false;
	private int currentWord_ = 0;
	private bool hasTouchInput_ = false;
		
	#region Monob functions

	// Use this for initialization
	void Start () {
		TextMesh[] tempWords = guiWordParent_.GetComponentsInChildren<TextMesh>();
		
		for(int j = 0; j < tempWords.Length; j++) {
			for(int i = 0; i < tempWords.Length; i++) {
				// Splitting "GUI_Word3" on 'd' gives "GUI_Wor" and "3", so rank 3. The outer loop
				// appends words in rank order, ranks outside 0 to Length-1 are dropped, and a name
				// without a number makes int.Parse throw.
				string[] splitName = tempWords[i].gameObject.name.Split('d');
				int rank = int.Parse(splitName[1]);
				if(rank == j) {
					guiWordList_.Add(tempWords[i]);
					tempWords[i].text = string.Empty;
				}
			}
		}
		
		// Kept so UpdateScore can restore the left column after centring it.
		wordsOnTheLeftOriginalX_ = guiWordList_[0].transform.localPosition.x;
		
		guiWordHighlight_.renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		bool isDescByTouch = false;

		if(mainController_.gameState_ == MainController.GameState.Scoring) {
			foreach(Touch touch in Input.touches) {
           		// Latched on the first touch; from then on the mouse ray is never cast.
           		if(!hasTouchInput_) {
	                hasTouchInput_ = true;
	            }

	            if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
		            Ray ray = Camera.main.ScreenPointToRay(touch.position);
	                isDescByTouch = CheckButtonPress(ref ray);
	            }
	        }
	        
	        if(!hasTouchInput_ && !isDescByTouch) {
	        	Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
	            isDescByTouch = CheckButtonPress(ref ray);
	        }
		}
         
        // Without a hit result, the description, its background and the highlight are hidden every
        // frame.
        if(!isDescByTouch) {      
            descriptionText_.renderer.enabled = false;
            descriptionBgTrans_.renderer.enabled = false;
            guiWordHighlight_.renderer.enabled = false;
        }
        
        if(mainController_.gameState_ == MainController.GameState.Scoring) {
        	UpdateWordsAppearing();
		}
	}
	#endregion
	
	#region Scoring functions
	public void UpdateScore() {
		for(int i = 0; i < guiWordList_.Count; i++) {
			guiWordList_[i].text = string.Empty;
		}
		
		// Clamped so the loops below never index past the list.
		if(numWords_ > guiWordList_.Count) {
			numWords_ = guiWordList_.Count;
		}
		
		for(int i = 0; i < numWords_; i++) {
			BoxCollider tempBoxCollider = guiWordList_[i].collider as BoxCollider;
			tempBoxCollider.size = new Vector3(135.0f, tempBoxCollider.size.y, tempBoxCollider.size.z);
			guiWordList_[i].renderer.enabled = false;
		}
		
		backButtonMovement_.TeleportOutOfView();
		replayButtonMovement_.TeleportOutOfView();
		tryAppButtonMovement_.TeleportOutOfView();
		
		wordsAppearing_ = false;
		// Gives a 1 s pause before the reveal sequence starts.
		wordAppearTimer_ = wordAppearTimerFirst_;
		currentWord_ = 0;
		
		for(int i = 0; i < guiWordList_.Count/2; i++) {
			// The first half of the list is centred at x 0 when all shown words fit in it; with 10
			// slots and 4 words, 4 <= 5, so it is centred.
			if(numWords_ <= guiWordList_.Count/2) {
				guiWordList_[i].transform.localPosition = new Vector3(0.0f, guiWordList_[i].transform.localPosition.y,
				                                                      guiWordList_[i].transform.localPosition.z);
			} else {
				guiWordList_[i].transform.localPosition = new Vector3(wordsOnTheLeftOriginalX_, guiWordList_[i].transform.localPosition.y,
				                                                      guiWordList_[i].transform.localPosition.z);
			}

		}
		
	}
	#endregion
	
	#region GUI functions
	bool CheckButtonPress(ref Ray ray) {
		bool isDescByTouch = false;
		RaycastHit hit;
		
		if(Physics.Raycast (ray, out hit) && hit.collider.renderer.enabled) {
			string[] splitName = hit.collider.gameObject.name.Split('d');
			if(splitName[0] == "GUI_Wor") {
			}
		}
		
		return isDescByTouch;
	}
	#endregion
	
	#region Timed animations
	void UpdateWordsAppearing() {
		if(wordAppearTimer_ > 0.0f) {
			wordAppearTimer_ -= Time.deltaTime;
			// With three words, the state flips after the 1 s delay, the words appear at 1.5, 2.0
			// and 2.5 s with a sound each, and at 3.0 s the buttons move in while the timer parks
			// at -1 until UpdateScore rearms it.
			if(wordAppearTimer_ <= 0.0f) {
				if(!wordsAppearing_) {
					wordsAppearing_ = true;
					wordAppearTimer_ = wordAppearTimerMax_;
				
				} else if(currentWord_ < numWords_){
					guiWordList_[currentWord_].renderer.enabled = true;
					mainController_.audio.PlayOneShot(mainController_.wordAppearSound_);
					currentWord_++;

					wordAppearTimer_ = wordAppearTimerMax_;
					
				} else {
					wordsAppearing_ = false;
					wordAppearTimer_ = -1.0f;
					
					backButtonMovement_.Move(Movement.MoveState.MoveIntoView);
					replayButtonMovement_.Move(Movement.MoveState.MoveIntoView);
					tryAppButtonMovement_.Move(Movement.MoveState.MoveIntoView);
				}
			}
		}
	}
	#endregion
}
