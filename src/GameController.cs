/*
 * Runs the player grid of a hidden-role word game. Awake builds one name tile per player slot, and
 * Start gathers each tile's parts into a PlayerGroup. Each frame, the tiles and buttons answer
 * touches and F-keys, but only while MainController's shared gameState_ is InputtingPlayerNames or
 * Playing. InputPlayerNames prepares name entry and fixes the player and role counts. StartGame
 * switches to Playing, loads word rows from an XML resource and runs NextRound. Each round deals
 * roles, gives civilians one word and imposters another from the same row, resets tiles to names
 * and marks a random non-Fool starter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Which of a tile's three strings is on display; SetPlayerGroupState maps each value to a text
	/// and a colour.
	/// </summary>
	public enum PlayerGroupState
	{
		ShowingName,
		ShowingRole,
		ShowingWord
	}
	
	[Serializable]public class MovementGroup
	{
		public Movement gameStartButtonMovement_;	
		public Movement gameNextRoundButtonMovement_;	
		public Movement gameInstructionsMovement_;	
		public Movement nameInputBannerMovement_;	
		public Movement roundBannerMovement_;
		public Movement instructionsPanelMovement_;	
	}
	
	[Serializable]public class ButtonsGroup
	{
		public BoxCollider gameBackCollider_;	
		public BoxCollider gameStartCollider_;	
		public BoxCollider gameNextRoundCollider_;	
		public BoxCollider gameInstructionsCollider_;
	}
	
	/// <summary>
	/// One record per tile, built in Start in tile order. The name, role and word are stored apart
	/// so text_ can switch between them without losing any.
	/// </summary>
	public class PlayerGroup
	{
		public GameObject gameObject_;
		public TextMesh text_;
		public BoxCollider collider_;
		public SpriteRenderer textBoxSprite_;
		public SpriteRenderer gameTextBoxSprite_;
		public SpriteRenderer highlight_;
		public SpriteRenderer starterMarker_;
		public string name_;
		public string role_;
		public string word_;
		public PlayerGroupState state_;
	}
	
	/// <summary>
	/// One row of candidate words, split from a single "content" attribute. SetPlayerWords draws
	/// two different entries from one row.
	/// </summary>
	public class DataGroup
	{
		public List<string> wordList_ = new List<string>();
	}
	
	public MainController mainController_;
	public MenuController menuController_;
	
	public TextMesh gameInstructionsGui_;
	
	public MovementGroup movements_ = new MovementGroup();
	public ButtonsGroup buttons_ = new ButtonsGroup();
	
	public Transform playerEntityPrefab_;
	
	/// <summary>
	/// Sets how many tiles Awake creates and how many records Start builds. The loops bounded by
	/// numPlayers_ index playerGroupList_ directly, so numPlayers_ must not exceed this.
	/// </summary>
	[NonSerialized]public int maxNumPlayers_ = 15;
	
	[NonSerialized]public List<PlayerGroup> playerGroupList_ = new List<PlayerGroup>();
	
	[NonSerialized]public int numPlayers_;
	[NonSerialized]public int numImposters_;	
	[NonSerialized]public int numFools_;	
	
	bool instructionsShowing_;
	
	/// <summary>
	/// Hold tracking: set on touch Began, timed at the end of CheckPlayerButtons and cleared on
	/// release or once the hold passes buttonHoldDuration_ seconds.
	/// </summary>
	bool playerEntityButtonHeld_;
	float tapDuration_;
	float buttonHoldDuration_ = 1.0f;
	
	/// <summary>
	/// Index of the tile being held, or -1 when no tile is held.
	/// </summary>
	int currentButtonHeld_ = -1;
	
	int roundNum_ = 1;
	/// <summary>
	/// Index of the tile waiting for a typed name, or -1. Update highlights this tile, and
	/// SetPlayerName consumes it.
	/// </summary>
	int currentInputPlayerName_ = -1;
	
	int maxPlayerNameLength_ = 10;
	
	string gameInstructionsString_ = "Marked player (!) starts first\nTap name to view word. Hold name to view role.";
	
	List<DataGroup> dataList_ = new List<DataGroup>();
	
	void Awake()
	{
		// Lays the tiles out in a grid of three columns, 5 units apart, with rows 1 unit apart.
		// For example, i=7 gives column 1 and row 2, so the tile sits at (0, -0.8).
		float baseX = -5.0f;
		float baseY = 1.2f;
		
		float dx = 5.0f;
		float dy = 1.0f;
		
		int widthMultiplier = 3;
		
		for(int i=0; i<maxNumPlayers_; i++)
		{
			Transform playerInputEntity = Instantiate (playerEntityPrefab_, new Vector3(baseX + (i % widthMultiplier) * dx, baseY - (i / widthMultiplier) * dy, 0.0f), Quaternion.identity) as Transform;
			// Start finds each tile by this indexed name, so the two must stay in step.
			playerInputEntity.name = "GUI_PlayerName"+i;
			playerInputEntity.Find("GUI_Text").GetComponent<TextMesh>().text = "Player "+(i+1);
			playerInputEntity.parent = transform;
		}
	}
	
	void Start()
	{
		// Relies on Awake having already created and named every tile. List index i therefore
		// matches tile GUI_PlayerName{i}.
		for(int i=0; i<maxNumPlayers_; i++)
		{
			PlayerGroup pg = new PlayerGroup();
			pg.gameObject_ = transform.Find("GUI_PlayerName"+i).gameObject;
			pg.text_ = pg.gameObject_.transform.Find("GUI_Text").GetComponent<TextMesh>();
			pg.collider_ = pg.gameObject_.GetComponent<BoxCollider>();
			pg.textBoxSprite_ = pg.gameObject_.GetComponent<SpriteRenderer>();
			pg.gameTextBoxSprite_ = pg.gameObject_.transform.Find("GUI_TextBoxGame").GetComponent<SpriteRenderer>();
			pg.highlight_ = pg.gameObject_.transform.Find("GUI_TextBoxHighlight").GetComponent<SpriteRenderer>();
			pg.starterMarker_ = pg.gameObject_.transform.Find("GUI_TextBoxMarker").GetComponent<SpriteRenderer>();
			pg.name_ = pg.text_.text;
			pg.role_ = "Civilian";
			pg.word_ = " ";
			pg.state_ = PlayerGroupState.ShowingName;
			playerGroupList_.Add(pg);
		}
		
		// The next-round button stays out of view until StartGame brings it in.
		buttons_.gameNextRoundCollider_.GetComponent<Movement>().TeleportOutOfView();
		
		movements_.instructionsPanelMovement_.TeleportOutOfView();
	}
	
	void Update()
	{
		if(mainController_.gameState_==MainController.GameState.InputtingPlayerNames || mainController_.gameState_==MainController.GameState.Playing)
		{
			CheckPlayerButtons();
			
			if(mainController_.gameState_==MainController.GameState.InputtingPlayerNames)
			{
				// Exactly one tile, the one awaiting a name, is highlighted; with -1, none is.
				for(int i=0; i<playerGroupList_.Count; i++)
				{
					if(i==currentInputPlayerName_)
					{
						playerGroupList_[i].highlight_.enabled = true;
					}
					else
					{
						playerGroupList_[i].highlight_.enabled = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows every tile, then hides those at index players and above. With players=5, tiles 0 to 4
	/// stay visible. The starter marker is cleared because no round has been dealt yet.
	/// </summary>
	public void InputPlayerNames(int players, int imposters, int fools)
	{
		gameInstructionsGui_.text = "     Max. "+maxPlayerNameLength_+" characters.";
		gameInstructionsGui_.transform.localPosition = new Vector3(gameInstructionsGui_.transform.localPosition.x, 0.25f, gameInstructionsGui_.transform.localPosition.z);
		
		currentInputPlayerName_ = -1;
		
		numPlayers_ = players;
		numImposters_ = imposters;
		numFools_ = fools;
		
		movements_.gameStartButtonMovement_.Move(Movement.MoveState.MoveIntoView);
		
		movements_.gameNextRoundButtonMovement_.TeleportOutOfView();
		movements_.gameInstructionsMovement_.TeleportOutOfView();
		
		movements_.nameInputBannerMovement_.Move(Movement.MoveState.MoveIntoView);
		movements_.roundBannerMovement_.TeleportOutOfView();
		
		for(int i=0; i<playerGroupList_.Count; i++)
		{
			playerGroupList_[i].gameObject_.SetActive(true);
			playerGroupList_[i].textBoxSprite_.enabled = true;
			playerGroupList_[i].gameTextBoxSprite_.enabled = false;
		}
		
		for(int i=numPlayers_; i<playerGroupList_.Count; i++)
		{
			playerGroupList_[i].gameObject_.SetActive(false);
		}
		
		SetAllPlayerGroupStates(PlayerGroupState.ShowingName);
		ShowRandomStarterMarker(false);
	}
	
	public void StartGame()
	{
		// The state change comes first, so input handling and NextRound see the game as Playing.
		mainController_.gameState_ = MainController.GameState.Playing;
		
		currentInputPlayerName_ = -1;
		
		for(int i=0; i<playerGroupList_.Count; i++)
		{
			playerGroupList_[i].textBoxSprite_.enabled = false;
			playerGroupList_[i].gameTextBoxSprite_.enabled = true;
		}
		
		movements_.gameStartButtonMovement_.Move(Movement.MoveState.MoveOutOfView);
		
		movements_.gameNextRoundButtonMovement_.Move(Movement.MoveState.MoveIntoView);
		movements_.gameInstructionsMovement_.Move(Movement.MoveState.MoveIntoView);
		
		movements_.nameInputBannerMovement_.Move(Movement.MoveState.MoveOutOfView);
		movements_.roundBannerMovement_.Move(Movement.MoveState.MoveIntoView);
		
		LoadDataXml("data");
		
		// Zero means NextRound raises it to 1 and skips the round sound for the opening round.
		roundNum_ = 0;
		NextRound();
	}
	
	void NextRound()
	{
		// A new round is refused while the instructions panel is open.
		if(instructionsShowing_)
		{
			return;
		}
		// Also refused while the instructions panel is moving (its state is not None).
		if(movements_.instructionsPanelMovement_.moveState_ != Movement.MoveState.None)
		{
			return;
		}
		
		// True only for rounds after the first, because StartGame leaves roundNum_ at 0 before
		// this call.
		if(roundNum_ > 0)
		{
			mainController_.audio.PlayOneShot(mainController_.wordAppearSound_);
		}
		
		gameInstructionsGui_.text = gameInstructionsString_;
		gameInstructionsGui_.transform.localPosition = new Vector3(gameInstructionsGui_.transform.localPosition.x, 0.45f, gameInstructionsGui_.transform.localPosition.z);

		roundNum_++;
		
		movements_.roundBannerMovement_.transform.Find("GUI_RoundNumber").GetComponent<TextMesh>().text = "Round "+roundNum_;
		
		// Roles must be dealt before words and the starter marker. SetPlayerWords picks each word
		// by role_, and the marker skips Fools.
		SetPlayerRoles();
		SetPlayerWords();
		
		SetAllPlayerGroupStates(PlayerGroupState.ShowingName);
		ShowRandomStarterMarker(true);
	}
	
	/// <summary>
	/// For each touch, Began raycasts and routes the hit to a tile or button, and Ended decides
	/// what a tile tap does. After all touches, a held tile's timer advances, and F3, F4 and F5
	/// repeat the button actions.
	/// </summary>
	void CheckPlayerButtons()
	{
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
			{
		        Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				
		        if (Physics.Raycast (ray, out hit))
				{
					// Only the first numPlayers_ tiles are tested, so hidden tiles cannot be hit.
					for(int i=0; i<numPlayers_; i++)
					{
				        if (hit.collider == playerGroupList_[i].collider_)
						{
							if(mainController_.gameState_ == MainController.GameState.Playing && instructionsShowing_ == false)
							{
								// Starts timing a possible hold; the tile only changes on release
								// or after the hold threshold.
								playerEntityButtonHeld_ = true;
								tapDuration_ = 0.0f;
								currentButtonHeld_ = i;
							}
							else if(mainController_.gameState_ == MainController.GameState.InputtingPlayerNames)
							{
								currentInputPlayerName_ = i;
								menuController_.OpenKeyboard(MenuController.KeyboardMode.EnterPlayerNameActive);	
							}
				        }
					}
					
					if(mainController_.gameState_ == MainController.GameState.InputtingPlayerNames)
					{
						if(hit.collider == buttons_.gameBackCollider_)
						{
							menuController_.GoToMainMenu();
						}
						else if(hit.collider == buttons_.gameStartCollider_)
						{
							StartGame();
						}
					}
					else if(mainController_.gameState_ == MainController.GameState.Playing)
					{
						if(hit.collider == buttons_.gameBackCollider_)
						{
							if(instructionsShowing_ == false)
							{
								menuController_.GoToMainMenu();
							}
						}
						else if(hit.collider == buttons_.gameNextRoundCollider_)
						{
							NextRound();
						}
						else if(hit.collider == buttons_.gameInstructionsCollider_)
						{
							ShowInstructions();	
						}
					}
				}
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit))
				{
					for(int i=0; i<numPlayers_; i++)
					{
						if(hit.collider==playerGroupList_[i].collider_)
						{
							// Releasing a tile toggles between name and word. A tile showing its
							// role returns to its name only after a short tap.
							if(mainController_.gameState_ == MainController.GameState.Playing && instructionsShowing_ == false)
							{
								playerEntityButtonHeld_ = false;
								currentButtonHeld_ = -1;
								
								if(playerGroupList_[i].state_ == PlayerGroupState.ShowingWord)
								{
									SetPlayerGroupState(playerGroupList_[i], PlayerGroupState.ShowingName);
									mainController_.audio.PlayOneShot(mainController_.buttonClickSound3_);
								}
								else if(playerGroupList_[i].state_ == PlayerGroupState.ShowingName)
								{
									SetPlayerGroupState(playerGroupList_[i], PlayerGroupState.ShowingWord);
									mainController_.audio.PlayOneShot(mainController_.buttonClickSound3_);
								}
								else if(playerGroupList_[i].state_ == PlayerGroupState.ShowingRole)
								{
									// After a hold reveals the role, tapDuration_ is left at 2.0,
									// so the release of that same touch keeps the role shown. The
									// next tap resets the timer to 0 on Began, and a release under
									// 1.0 returns the tile to its name.
									if(tapDuration_ < buttonHoldDuration_)
									{
									SetPlayerGroupState(playerGroupList_[i], PlayerGroupState.ShowingName);
									mainController_.audio.PlayOneShot(mainController_.buttonClickSound2_);
									}
								}
								
								tapDuration_ = 0.0f;
							}
				        }
					}
				}
			}
		}
		
		if(playerEntityButtonHeld_ == true)
		{
			if(currentButtonHeld_ != -1)
			{
				if(instructionsShowing_ == false)
				{
					// Time is added once per frame, not per touch. At 60 frames per second, the
					// role appears after about 61 frames.
					tapDuration_ += Time.deltaTime;
					if(tapDuration_ > buttonHoldDuration_)
					{
						SetPlayerGroupState(playerGroupList_[currentButtonHeld_], PlayerGroupState.ShowingRole);
						playerEntityButtonHeld_ = false;
						currentButtonHeld_ = -1;
						// Pushing the timer past the threshold is what lets the release after a
						// hold leave the role visible.
						tapDuration_ = buttonHoldDuration_ + 1.0f;
						mainController_.audio.PlayOneShot(mainController_.buttonClickSound2_);
					}
				}
			}
		}
		
		// Keyboard versions of the buttons: F3 goes back, F4 starts the game or the next round,
		// and F5 opens or closes instructions.
		if(Input.GetKeyUp(KeyCode.F3) || Input.GetKeyUp(KeyCode.F4) || Input.GetKeyUp(KeyCode.F5))
		{
			if(mainController_.gameState_ == MainController.GameState.InputtingPlayerNames)
			{
				if(Input.GetKeyUp(KeyCode.F3))
				{
					menuController_.GoToMainMenu();
				}
				else if(Input.GetKeyUp(KeyCode.F4))
				{
					StartGame();
				}
			}
			else if(mainController_.gameState_ == MainController.GameState.Playing)
			{
				if(Input.GetKeyUp(KeyCode.F3))
				{
					if(instructionsShowing_ == false)
					{
						menuController_.GoToMainMenu();
					}
				}
				else if(Input.GetKeyUp(KeyCode.F4))
				{
					NextRound();
				}
				else if(Input.GetKeyUp(KeyCode.F5))
				{
					if(movements_.instructionsPanelMovement_.moveState_ == Movement.MoveState.None)
					{
						ShowInstructions();
					}
				}
			}
		}
	}
	
	public void SetPlayerName(string name)
	{
		// Accepts a name only when a tile is selected and the name has 1 to 10 characters and is
		// not a single space. Otherwise the old name stays. The selection is cleared either way.
		if(currentInputPlayerName_>-1 && name.Length <= maxPlayerNameLength_ && name != string.Empty && name != " ")
		{
			playerGroupList_[currentInputPlayerName_].name_ = name;
			playerGroupList_[currentInputPlayerName_].text_.text = name;
		}
		currentInputPlayerName_ = -1;
	}
	
	void SetPlayerWords()
	{
		// Random.Range with int arguments excludes the upper bound, so this picks a valid row
		// index.
		int dataRowIndex = UnityEngine.Random.Range(0, dataList_.Count);
		
		List<string> tempWordList = new List<string>();
		
		for(int i=0; i<dataList_[dataRowIndex].wordList_.Count; i++)
		{
			tempWordList.Add(dataList_[dataRowIndex].wordList_[i]);
		}
		
		int wordIndex = UnityEngine.Random.Range(0, tempWordList.Count);
		string wordCivilian = tempWordList[wordIndex];
		// Removing the civilian word from a copy of the row makes the imposter word come from a
		// different entry. The row therefore needs at least two entries.
		tempWordList.RemoveAt(wordIndex);
		
		wordIndex = UnityEngine.Random.Range(0, tempWordList.Count);
		string wordImposter = tempWordList[wordIndex];
		
		for(int i=0; i<numPlayers_; i++)
		{
			if(playerGroupList_[i].role_=="Civilian")
			{
				playerGroupList_[i].word_ = wordCivilian;
			}
			else if(playerGroupList_[i].role_=="Imposter!")
			{
				playerGroupList_[i].word_ = wordImposter;
			}
			else
			{
				// Fools are given a blank word.
				playerGroupList_[i].word_ = " ";
			}
		}
		
		tempWordList.Clear();
		
	}
	
	void SetPlayerGroupState(PlayerGroup pg, PlayerGroupState pgs)
	{
		pg.state_ = pgs;
		
		if(pgs == PlayerGroupState.ShowingName)
		{
			pg.text_.text = pg.name_;
			// Names are shown in black, roles in red and words in blue, so a glance tells which is
			// on display.
			pg.text_.color = Color.black;
		}
		else if(pgs == PlayerGroupState.ShowingRole)
		{
			pg.text_.text = pg.role_;
			pg.text_.color = new Color(0.9f, 0.0f, 0.175f);
		}
		else if(pgs == PlayerGroupState.ShowingWord)
		{
			pg.text_.text = pg.word_;
			pg.text_.color = new Color(0.0f, 0.4f, 1.0f);
		}
	}
	
	void SetAllPlayerGroupStates(PlayerGroupState pgs)
	{
		for(int i=0; i<numPlayers_; i++)
		{
			SetPlayerGroupState(playerGroupList_[i], pgs);
		}
	}
	
	void ShowRandomStarterMarker(bool show)
	{
		// Clears every active marker first, so no earlier round's marker is left showing.
		for(int i=0; i<numPlayers_; i++)
		{
			playerGroupList_[i].starterMarker_.enabled = false;
		}
		
		if(show)
		{
			int index = UnityEngine.Random.Range(0, numPlayers_);
			// Rerolls until the chosen player is not a Fool, so the starter is a Civilian or an
			// Imposter.
			while(playerGroupList_[index].role_=="Fool")
			{
				index = UnityEngine.Random.Range(0, numPlayers_);
			}
			playerGroupList_[index].starterMarker_.enabled = true;
		}
	}
	
	void SetPlayerRoles()
	{
		// Shuffles the player indices and resets everyone to Civilian. The first numImposters_
		// shuffled players become imposters, and the next numFools_ become fools. For example, 6
		// players with 1 imposter, 1 fool and a shuffle starting [4, 0, ...] make player 4 the
		// imposter and player 0 the fool.
		List<int> playerIndices = new List<int>();
		for(int i=0; i<numPlayers_; i++)
		{
			playerIndices.Add(i);
		}
		
		ShuffleIntList(playerIndices);
		
		for(int i=0; i<playerIndices.Count; i++)
		{
			playerGroupList_[playerIndices[i]].role_ = "Civilian";
		}
		
		for(int i=0; i<numImposters_; i++)
		{
			// Stops early when the role counts exceed the number of players.
			if(playerIndices.Count == 0) {break;}
			
			playerGroupList_[playerIndices[0]].role_ = "Imposter!";
			
			// Indices are unique, so removing by value takes off the head of the list.
			playerIndices.Remove(playerIndices[0]);
		}
		
		for(int i=0; i<numFools_; i++)
		{
			if(playerIndices.Count == 0) {break;}
			
			playerGroupList_[playerIndices[0]].role_ = "Fool";
			
			playerIndices.Remove(playerIndices[0]);
		}
	}
	
	/// <summary>
	/// Toggles the panel only when it is not moving (state None). The instructions button sprite swaps
	/// to its pressed look while the panel is open.
	/// </summary>
	void ShowInstructions()
	{
		if(movements_.instructionsPanelMovement_.moveState_ != Movement.MoveState.None)
		{
			return;	
		}
		
		if(instructionsShowing_ == false)
		{
			movements_.instructionsPanelMovement_.Move(Movement.MoveState.MoveIntoView);
		}
		else
		{
			movements_.instructionsPanelMovement_.Move(Movement.MoveState.MoveOutOfView);
		}
		
		instructionsShowing_ = !instructionsShowing_;
		
		// The button shows its pressed sprite while the panel is open and its normal sprite while
		// closed.
		buttons_.gameInstructionsCollider_.gameObject.GetComponent<SpriteRenderer>().enabled = !instructionsShowing_;
		buttons_.gameInstructionsCollider_.transform.Find("GUI_Pressed").GetComponent<SpriteRenderer>().enabled = instructionsShowing_;
		
		if(instructionsShowing_==true)
		{
			// The hint text is blanked while the panel covers the board and restored when it
			// closes.
			gameInstructionsGui_.text = " ";
		}
		else
		{
			gameInstructionsGui_.text = gameInstructionsString_;
		}
	}
	
	void LoadDataXml(string fileName)
	{
		// Reads a TextAsset from Resources. Every node with a "content" attribute becomes one row,
		// split on " ^ " with its surrounding spaces, so "a ^ b ^ c" gives [a, b, c]. Each row is
		// appended to dataList_.
		TextAsset txt = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
		XmlTextReader reader = new XmlTextReader(new StringReader(txt.text));
		
		while(reader.Read())
		{
            if(reader.GetAttribute("content") != null)
			{
				DataGroup dg = new DataGroup();
				
				string tagStr = reader.GetAttribute("content");
				string[] strArray = tagStr.Split(new string[]{" ^ "}, StringSplitOptions.None);
				
				foreach(string s in strArray)
				{
					dg.wordList_.Add(s);
				}
				
				dataList_.Add(dg);
            }
		}
	}
	
	/// <summary>
	/// Swaps from the end of the list downward, each with a random position at or below it, then
	/// does one more random swap with slot 0. Lists of 0 or 1 items are left unchanged.
	/// </summary>
	void ShuffleIntList(List<int> intList)
	{
		int n = intList.Count;
	   while (n > 1) {  
			
			// Range(0, n) returns 0 to n-1, which is every position not yet fixed.
			int index = UnityEngine.Random.Range(0, n);
			
	       	n--;  
	       	int temp = intList[index];  
	       	intList[index] = intList[n];  
	       	intList[n] = temp;  
	   	}	
		
		int index2 = UnityEngine.Random.Range(0, intList.Count);
		int temp2 = intList[0];
		intList[0] = intList[index2];
		intList[index2] = temp2;
	}
}
