/*
 * Drives the menu screens of a Unity scene: each frame Update polls touches and function keys,
 * then any open on-screen keyboard, then two countdown timers for ads and the Escape key. Every
 * transition slides panels through the Movement objects and writes gameState_ on the main
 * controller, and that state decides which buttons respond. The player, imposter and fool counts
 * live only as text in three TextMesh fields and are re-parsed with int.Parse wherever they are
 * needed, so those texts must always hold integer strings. The store is initialized in Start, its
 * background billing service runs only while credits are shown, and banner ads are re-shown a
 * second after leaving the scoring screen.
 */
using UnityEngine;
using Soomla.Example;
using Soomla;

public class MenuController : MonoBehaviour
{
	[System.Serializable]
	public class ControllerGroup
	{
		public MainController mainController_;
		public GameController gameController_;
		public CreditsController creditsController_;
		public ScoringController scoringController_;
	}

	// Movement Objects
	[System.Serializable]
	public class MovementGroup
	{
		public Movement titleMovement_;
		public Movement instructionsMovement_;
		public Movement creditsMovement_;
		public Movement mainMenuMovement_;
		public Movement gameMovement_;
		public Movement scoringMovement_;
	}

	// Box Colliders
	[System.Serializable]
	public class ButtonsGroup
	{
		public BoxCollider numberPlayersTextboxCollider_;
		public BoxCollider numberImpostersTextboxCollider_;
		public BoxCollider numberFoolsTextboxCollider_;
		public BoxCollider menuStartCollider_;
		public BoxCollider creditsCollider_;
		public BoxCollider instructionsCollider_;
		public BoxCollider instructionsBackCollider_;
		public BoxCollider instructionsPlayCollider_;
		public BoxCollider gameBackCollider_;
		public BoxCollider gameStartCollider_;
		public BoxCollider scoreBackCollider_;
		public BoxCollider replayCollider_;
		public BoxCollider tryAppCollider_;
		public BoxCollider creditsBackCollider_;
		public BoxCollider creditsBuyCollider_;
	}

	/// <summary>
	/// Created with default instances so the groups are not null; their references are filled in
	/// from the inspector.
	/// </summary>
	public ControllerGroup controllers_ = new ControllerGroup();
	public MovementGroup movements_ = new MovementGroup();
	public ButtonsGroup buttons_ = new ButtonsGroup();
	
	// GUI Text
	public TextMesh test_;
	public TextMesh numPlayersInstructionsTextGui_;
	public TextMesh numImpostersInstructionsTextGui_;
	public TextMesh numFoolsInstructionsTextGui_;
	public TextMesh numPlayersTextGui_;
	public TextMesh numImpostersTextGui_;
	public TextMesh numFoolsTextGui_;
	
	/// <summary>
	/// The button shown in its pressed state by ChangeButtonStates; it is not saved with the scene.
	/// </summary>
	[System.NonSerialized] public BoxCollider currentButton_;

	/// <summary>
	/// Found in Start under each count textbox; CheckKeyboard enables only the one matching the
	/// active keyboard mode.
	/// </summary>
	private SpriteRenderer numPlayersTextBoxHighlight;
	private SpriteRenderer numImpostersTextBoxHighlight;
	private SpriteRenderer numFoolsTextBoxHighlight;

	// Keyboard
	public enum KeyboardMode
	{
		None,
		EnterNumPlayersActive,
		EnterNumImpostersActive,
		EnterNumFoolsActive,
		EnterPlayerNameActive,
		/// <summary>
		/// Opens no keyboard: OpenKeyboard starts a game at once with the debug counts.
		/// </summary>
		TestStartGame,
	};

	[System.NonSerialized] public KeyboardMode keyboardMode_;
	/// <summary>
	/// Initial text for the next keyboard; CheckKeyboard resets it to empty after each finished
	/// entry.
	/// </summary>
	[System.NonSerialized] private string keyboardText_ = "";
	[System.NonSerialized] private TouchScreenKeyboard keyboard_;

	// Advertisements
	public AdvertisementManager adManager_;
	public AdBuddizGameObjectManager adBuddizManager_;

	private static ExampleEventHandler handler;

	// Debug
	public int debugNumPlayers_ = 8;
	public int debugNumImposters_ = 1;
	public int debugNumFools_ = 1;

	/// <summary>
	/// Seconds left before banner ads are re-initialized; -1 means idle. GoToMainMenu from Scoring
	/// sets it to adTimerMax_.
	/// </summary>
	private float adTimer_ = -1.0f;
	private float adTimerMax_ = 1.0f;

	/// <summary>
	/// While positive, Escape is ignored. Input.GetKey stays true while the key is held, so without
	/// this guard one press on a sub-screen would reach the menu and then quit on the next frame.
	/// </summary>
	private float escapeTimer_ = -1.0f;
	private float escapeTimerMax_ = 1.0f;

	// Use this for initialization
	void Start()
	{
		// Only the title and main menu remain in view, so the scene opens on the menu.
		movements_.instructionsMovement_.TeleportOutOfView();
		movements_.creditsMovement_.TeleportOutOfView();
		movements_.gameMovement_.TeleportOutOfView();
		movements_.scoringMovement_.TeleportOutOfView();
		
		numPlayersInstructionsTextGui_.text = "No. of Players:\n(3 - " + controllers_.gameController_.maxNumPlayers_ + " players)";
		// Each maximum is players minus the other role, e.g. 8 players and 1 fool give "Max. 7"
		// imposters.
		numImpostersInstructionsTextGui_.text = "No. of Imposters:\n(Max. " + (int.Parse(numPlayersTextGui_.text) - int.Parse(numFoolsTextGui_.text)) + ")";
		numFoolsInstructionsTextGui_.text = "No. of Fools:\n(Max. " + (int.Parse(numPlayersTextGui_.text) - int.Parse(numImpostersTextGui_.text)) + ")";

		// If a child of this name is missing, FindChild returns null and GetComponent throws.
		numPlayersTextBoxHighlight = buttons_.numberPlayersTextboxCollider_.transform.FindChild("GUI_TextBoxHighlight").GetComponent<SpriteRenderer>();
		numImpostersTextBoxHighlight = buttons_.numberImpostersTextboxCollider_.transform.FindChild("GUI_TextBoxHighlight").GetComponent<SpriteRenderer>();
		numFoolsTextBoxHighlight = buttons_.numberFoolsTextboxCollider_.transform.FindChild("GUI_TextBoxHighlight").GetComponent<SpriteRenderer>();

		// Soomla related stuff
		handler = new ExampleEventHandler();

		StoreController.Initialize(new MuffinRushAssets());
	}
	
	// Update is called once per frame
	void Update()
	{
		// Input runs before the timers, so a timer set by a transition this frame is already
		// decremented once in the same frame.
		CheckButtons();
		CheckKeyboard();

		if (adTimer_ > 0.0f)
		{
			adTimer_ -= Time.deltaTime;

			if (adTimer_ <= 0.0f)
			{
				// Reset to -1 so the ads are initialized only once per countdown.
				adTimer_ = -1.0f;
				
				if (!Application.isEditor)
				{
					// Banners appear only when the currency balance is zero or the build is a
					// demo, and never in the editor.
					if (ExampleLocalStoreInfo.CurrencyBalance == 0 || controllers_.mainController_.demoVersion_)
					{
						adManager_.InitializeAds(AdvertisementHandler.AdvOrientation.VERTICAL, AdvertisementHandler.AdvSize.SMART_BANNER, AdvertisementHandler.Position.BOTTOM, AdvertisementHandler.Position.CENTER_HORIZONTAL);
					}
				}
			}
		}

		// There is no Escape branch for InputtingPlayerNames, so Escape does nothing while names
		// are entered.
		if (escapeTimer_ < 0.0f && Input.GetKey(KeyCode.Escape))
		{
			if (controllers_.mainController_.gameState_ == MainController.GameState.Menu)
			{
				Application.Quit();
			}
			else if (controllers_.mainController_.gameState_ == MainController.GameState.Instructions)
			{
				GoToMainMenu();
			}
			else if (controllers_.mainController_.gameState_ == MainController.GameState.Credits)
			{
				GoToMainMenu();
			}
			else if (controllers_.mainController_.gameState_ == MainController.GameState.Playing)
			{
				GoToMainMenu();
			}
			else if (controllers_.mainController_.gameState_ == MainController.GameState.Scoring)
			{
				GoToMainMenu();
			}
		}

		if (escapeTimer_ > 0.0f)
		{
			escapeTimer_ -= Time.deltaTime;
		}
		else
		{
			escapeTimer_ = -1.0f;
		}
	}

	void CheckButtons()
	{
		// Every touch is raycast, but only TouchPhase.Began acts, so a finger held down triggers a
		// button once.
		foreach (Touch touch in Input.touches)
		{
			Ray r = Camera.main.ScreenPointToRay(touch.position);
	
			// run through all the buttons and find out which one gets clicked.
			RaycastHit hit;
			if (Physics.Raycast(r, out hit))
			{
				if (touch.phase == TouchPhase.Began)
				{
					if (controllers_.mainController_.gameState_ == MainController.GameState.Menu)
					{
						if (hit.collider == buttons_.numberPlayersTextboxCollider_)
						{
							OpenKeyboard(KeyboardMode.EnterNumPlayersActive);
						}
						else if (hit.collider == buttons_.numberImpostersTextboxCollider_)
						{
							OpenKeyboard(KeyboardMode.EnterNumImpostersActive);
						}
						else if (hit.collider == buttons_.numberFoolsTextboxCollider_)
						{
							OpenKeyboard(KeyboardMode.EnterNumFoolsActive);
						}
						else if (hit.collider == buttons_.menuStartCollider_)
						{
							// The parsed counts are checked by GoToGame, which ignores invalid
							// setups.
							GoToGame (int.Parse(numPlayersTextGui_.text), int.Parse(numImpostersTextGui_.text), int.Parse(numFoolsTextGui_.text));
						}
						else if (hit.collider == buttons_.creditsCollider_)
						{
							GoToCredits ();
						}
						else if (hit.collider == buttons_.instructionsCollider_)
						{
							GoToInstructions();
						}
					}
					else if (controllers_.mainController_.gameState_ == MainController.GameState.Instructions)
					{
						if (hit.collider == buttons_.instructionsBackCollider_)
						{
							GoToMainMenu();
						}
					}
					else if (controllers_.mainController_.gameState_ == MainController.GameState.Credits)
					{
						if (hit.collider == buttons_.creditsBackCollider_)
						{
							GoToMainMenu();
						}
						else if (hit.collider == buttons_.creditsBuyCollider_)
						{
							GoToBuy();
						}
					}
					else if (controllers_.mainController_.gameState_ == MainController.GameState.Scoring)
					{
						if (hit.collider == buttons_.scoreBackCollider_)
						{
							GoToMainMenu();
						}
						else if (hit.collider == buttons_.tryAppCollider_)
						{
							ShowAdBuddizAd();
						}
						else if (hit.collider == buttons_.replayCollider_)
						{
							GoToGame (int.Parse(numPlayersTextGui_.text), int.Parse(numImpostersTextGui_.text), int.Parse(numFoolsTextGui_.text));
						}
					}

				}
			}
		}
		
		// Function keys mirror the touch buttons for each state; F2 on the menu starts a game with
		// the debug counts.
		if (Input.GetKeyUp(KeyCode.F1) || Input.GetKeyUp(KeyCode.F2) ||
		Input.GetKeyUp(KeyCode.F3) || Input.GetKeyUp(KeyCode.F4))
		{
			if (controllers_.mainController_.gameState_ == MainController.GameState.Menu)
			{
				// When several keys are released in one frame, the first matching branch wins,
				// e.g. F2 over F1 on the menu.
				if (Input.GetKeyUp(KeyCode.F2))
				{
					OpenKeyboard(KeyboardMode.TestStartGame);
				}
				else if (Input.GetKeyUp(KeyCode.F1))
				{
					GoToInstructions();
				}
				else if (Input.GetKeyUp(KeyCode.F4))
				{
					GoToCredits();
				}
			}
			else if (controllers_.mainController_.gameState_ == MainController.GameState.Instructions)
			{
				if (Input.GetKeyUp(KeyCode.F1))
				{
					GoToMainMenu();
				}
			}
			else if (controllers_.mainController_.gameState_ == MainController.GameState.Credits)
			{
				if (Input.GetKeyUp(KeyCode.F1))
				{
					GoToMainMenu();
				}
				else if (Input.GetKeyUp(KeyCode.F2))
				{
					GoToBuy();
				}
			}
			else if (controllers_.mainController_.gameState_ == MainController.GameState.Scoring)
			{
				if (Input.GetKeyUp(KeyCode.F1))
				{
					GoToMainMenu();
				}
			}
		}
	}
	
	void GoToInstructions()
	{
		// move in instructions, move out menu and title
		movements_.instructionsMovement_.Move(Movement.MoveState.MoveIntoView);
		movements_.mainMenuMovement_.Move(Movement.MoveState.MoveOutOfView);
		movements_.titleMovement_.Move(Movement.MoveState.MoveOutOfView);

		controllers_.mainController_.gameState_ = MainController.GameState.Instructions;
	}
	
	void GoToCredits()
	{
		// Restores any pressed-looking button to its normal sprite and clears currentButton_.
		ChangeButtonStates(null);
		
		// move in credits
		movements_.creditsMovement_.Move(Movement.MoveState.MoveIntoView);
		movements_.mainMenuMovement_.Move(Movement.MoveState.MoveOutOfView);
	
		controllers_.mainController_.gameState_ = MainController.GameState.Credits;
		
		// Started here and stopped in GoToMainMenu when leaving Credits.
		StoreController.StartIabServiceInBg();
	}

	void GoToBuy()
	{
		// With a positive balance, nothing happens at all, not even the click sound.
		if (ExampleLocalStoreInfo.CurrencyBalance > 0)
		{
			return;
		}

		controllers_.mainController_.audio.PlayOneShot(controllers_.mainController_.buttonClickSound_);

		try
		{
			// Buys the first currency pack, so VirtualCurrencyPacks must hold at least one entry.
			StoreInventory.BuyItem(ExampleLocalStoreInfo.VirtualCurrencyPacks[0].ItemId);

			// Only None moves to Purchasing; any other purchase state is left as it is. A store
			// exception is logged and not rethrown.
			if (controllers_.creditsController_.purchaseState_ == CreditsController.PurchaseState.None)
			{
				controllers_.creditsController_.purchaseState_ = CreditsController.PurchaseState.Purchasing;
			}
		}
		catch (System.Exception ex) {
			Debug.Log("SOOMLA/UNITY " + ex.Message);
		} 
	}
	
	/// <summary>
	/// Reads the old state before overwriting it, so it knows which panel to slide out. Credits
	/// does not move the title because GoToCredits never moved it out; from Menu only the main menu
	/// body is moved.
	/// </summary>
	public void GoToMainMenu()
	{
		// move in header
		if (controllers_.mainController_.gameState_ == MainController.GameState.Instructions)
		{
			movements_.titleMovement_.Move(Movement.MoveState.MoveIntoView);
			movements_.instructionsMovement_.Move(Movement.MoveState.MoveOutOfView);
		}
		else if (controllers_.mainController_.gameState_ == MainController.GameState.Credits)
		{
			movements_.creditsMovement_.Move(Movement.MoveState.MoveOutOfView);

			StoreController.StopIabServiceInBg();
		}
		else if (controllers_.mainController_.gameState_ == MainController.GameState.InputtingPlayerNames)
		{
			movements_.titleMovement_.Move(Movement.MoveState.MoveIntoView);
			movements_.gameMovement_.Move(Movement.MoveState.MoveOutOfView);
		}
		else if (controllers_.mainController_.gameState_ == MainController.GameState.Playing)
		{
			movements_.titleMovement_.Move(Movement.MoveState.MoveIntoView);
			movements_.gameMovement_.Move(Movement.MoveState.MoveOutOfView);
		}
		else if (controllers_.mainController_.gameState_ == MainController.GameState.Scoring)
		{
			movements_.titleMovement_.Move(Movement.MoveState.MoveIntoView);
			movements_.scoringMovement_.Move(Movement.MoveState.MoveOutOfView);
			
			if (!Application.isEditor)
			{
				if (ExampleLocalStoreInfo.CurrencyBalance == 0 || controllers_.mainController_.demoVersion_)
				{
					// The scoring-screen banner is removed here; adTimer_ then re-initializes a
					// vertical smart banner about one second later under the same balance and demo
					// conditions.
					AdvertisementHandler.DisableAds();
				}
			}

			adTimer_ = adTimerMax_;
		}

		// move in body
		movements_.mainMenuMovement_.Move(Movement.MoveState.MoveIntoView);
	
		controllers_.mainController_.gameState_ = MainController.GameState.Menu;

		// Starts the Escape guard so a held Escape key does not quit from the menu just reached.
		escapeTimer_ = escapeTimerMax_;
	}
	
	public void OpenKeyboard(KeyboardMode kbMode)
	{
		keyboardMode_ = kbMode;
		
		// Count fields use the numeric pad; the entered value is read back later by CheckKeyboard,
		// not here.
		if (kbMode == KeyboardMode.EnterNumPlayersActive || kbMode == KeyboardMode.EnterNumImpostersActive || kbMode == KeyboardMode.EnterNumFoolsActive)
		{
			keyboard_ = TouchScreenKeyboard.Open(keyboardText_, TouchScreenKeyboardType.NumberPad);
		}
		else if (kbMode == KeyboardMode.TestStartGame)
		{
			GoToGame(debugNumPlayers_, debugNumImposters_, debugNumFools_);
		}
		else if (kbMode == KeyboardMode.EnterPlayerNameActive)
		{
			keyboard_ = TouchScreenKeyboard.Open(keyboardText_, TouchScreenKeyboardType.Default);
		}
	}
	
	void CheckKeyboard()
	{
		// Only a finished keyboard is read; its text is applied according to the current game
		// state and keyboardMode_.
		if (keyboard_ != null && keyboard_.done)
		{
			keyboardText_ = keyboard_.text;
			
			if (controllers_.mainController_.gameState_ == MainController.GameState.Menu)
			{
				int num;
				if (!int.TryParse(keyboardText_, out num))
				{
					// Non-numeric text becomes -1, which fails every range check below, so the
					// textbox keeps its old value.
					num = -1;
				}
		
				if (keyboardMode_ == KeyboardMode.EnterNumPlayersActive)
				{
					if (num >= 3 && num <= controllers_.gameController_.maxNumPlayers_)
					{
						numPlayersTextGui_.text = keyboardText_;
					}
				}
				else if (keyboardMode_ == KeyboardMode.EnterNumImpostersActive)
				{
					// The limit uses the current fool count, e.g. 8 players and 3 fools allow 0 to
					// 5 imposters.
					if (num >= 0 && num <= (int.Parse(numPlayersTextGui_.text) - int.Parse(numFoolsTextGui_.text)))
					{
						numImpostersTextGui_.text = keyboardText_;
					}
				}
				else if (keyboardMode_ == KeyboardMode.EnterNumFoolsActive)
				{
					if (num >= 0 && num <= (int.Parse(numPlayersTextGui_.text) - int.Parse(numImpostersTextGui_.text)))
					{
						numFoolsTextGui_.text = keyboardText_;
					}
				}
				
				// Both maximum labels are refreshed after any entry, since changing one count
				// changes the other's limit.
				numImpostersInstructionsTextGui_.text = "No. of Imposters:\n(Max. " + (int.Parse(numPlayersTextGui_.text) - int.Parse(numFoolsTextGui_.text)) + ")";
				numFoolsInstructionsTextGui_.text = "No. of Fools:\n(Max. " + (int.Parse(numPlayersTextGui_.text) - int.Parse(numImpostersTextGui_.text)) + ")";
			}
			else if (controllers_.mainController_.gameState_ == MainController.GameState.InputtingPlayerNames)
			{
				controllers_.gameController_.SetPlayerName(keyboardText_);
			}
			
			// Clearing these lets the next OpenKeyboard start empty and stops the same result from
			// being applied again.
			keyboardMode_ = KeyboardMode.None;
			keyboard_ = null;
			keyboardText_ = "";
		}
		
		// A keyboard that was closed without finishing also drops the mode, which turns the
		// highlight off below; keyboard_ itself is left as it is.
		if (keyboard_ == null || !keyboard_.active)
		{
			keyboardMode_ = KeyboardMode.None;
		}

		if (controllers_.mainController_.gameState_ == MainController.GameState.Menu)
		{
			// Exactly one highlight, or none, is lit, following keyboardMode_.
			numPlayersTextBoxHighlight.enabled = (keyboardMode_ == KeyboardMode.EnterNumPlayersActive);
			numImpostersTextBoxHighlight.enabled = (keyboardMode_ == KeyboardMode.EnterNumImpostersActive);
			numFoolsTextBoxHighlight.enabled = (keyboardMode_ == KeyboardMode.EnterNumFoolsActive);
		}
	}
	
	public void GoToGame(int players, int imposters, int fools)
	{
		// check for valid set up
		if (players < 3 || players > controllers_.gameController_.maxNumPlayers_ || imposters + fools > players)
		{
			return;
		}
		
		// animate if needs be
		if (controllers_.mainController_.gameState_ == MainController.GameState.Menu)
		{
			movements_.mainMenuMovement_.Move(Movement.MoveState.MoveOutOfView);
			movements_.titleMovement_.Move(Movement.MoveState.MoveOutOfView);
		}
		else if (controllers_.mainController_.gameState_ == MainController.GameState.Scoring)
		{
			// Coming from Scoring, the title is already out of view, so only the scoring panel
			// leaves.
			movements_.scoringMovement_.Move(Movement.MoveState.MoveOutOfView);

			if (!Application.isEditor)
			{
				if (ExampleLocalStoreInfo.CurrencyBalance == 0 || controllers_.mainController_.demoVersion_)
				{
					adManager_.InitializeAds(AdvertisementHandler.AdvOrientation.VERTICAL, AdvertisementHandler.AdvSize.SMART_BANNER, AdvertisementHandler.Position.BOTTOM, AdvertisementHandler.Position.CENTER_HORIZONTAL);
				}
			}
		}
		
		// move into place
		movements_.gameMovement_.Move(Movement.MoveState.MoveIntoView);
		
		// input player names
		controllers_.mainController_.gameState_ = MainController.GameState.InputtingPlayerNames;
		
		controllers_.gameController_.InputPlayerNames(players, imposters, fools);
	}
	
	public void GoToScoring()
	{
		movements_.gameMovement_.Move(Movement.MoveState.MoveOutOfView);
		movements_.scoringMovement_.Move(Movement.MoveState.MoveIntoView);
		
		controllers_.mainController_.gameState_ = MainController.GameState.Scoring;
		
		controllers_.scoringController_.UpdateScore();

		// The side banner appears only when the longer screen side exceeds 1300 pixels, e.g. on a
		// 1920×1080 screen but not on 1280×720.
		if (Mathf.Max(Screen.width, Screen.height) > 1300 && !Application.isEditor)
		{
			if (ExampleLocalStoreInfo.CurrencyBalance == 0 || controllers_.mainController_.demoVersion_)
			{
				adManager_.InitializeAds(AdvertisementHandler.AdvOrientation.HORIZONTAL, AdvertisementHandler.AdvSize.BANNER, AdvertisementHandler.Position.LEFT, AdvertisementHandler.Position.BOTTOM);
			}
		}
	}
	
	/// <summary>
	/// With a button, shows its "GUI_Pressed" child and hides its normal sprite. With null, it does
	/// the reverse for the stored button and clears it. Trace: A, then null, leaves A back in its
	/// normal look and currentButton_ null.
	/// </summary>
	void ChangeButtonStates(BoxCollider currBtn)
	{
		if (currBtn != null)
		{
			currentButton_ = currBtn;
		}
		
		if (currentButton_ != null)
		{
			currentButton_.transform.GetComponent<SpriteRenderer>().enabled = (currBtn == null);
			currentButton_.transform.Find("GUI_Pressed").GetComponent<SpriteRenderer>().enabled = (currBtn != null);
		}
		currentButton_ = currBtn;
	}

	public void ShowAdBuddizAd()
	{
		// Outside the editor, the click sound plays and then an AdBuddiz ad is shown; in the
		// editor nothing happens.
		if (!Application.isEditor)
		{
			controllers_.mainController_.audio.PlayOneShot(controllers_.mainController_.buttonClickSound_);
	
			adBuddizManager_.ShowAd();
		}
	}
}
