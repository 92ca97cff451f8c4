/*
 * Plays the example through Program.Run one command line at a time, then checks the controllers,
 * texts, renderers and on-screen positions, along with the lines written to the console. Each test
 * gets a new instance. Its constructor captures the console and builds a fresh Program, which
 * resets the engine's globals and runs load and the first frame. The helpers find objects by name
 * through GameObject.Find, so only active objects in the scene count. Dispose gives the console
 * back and clears the store balance, a static that Program does not reset.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Soomla.Example;
using UnityEngine;
using Xunit;

/// <summary>Drives the example's scene and frame loop as a player would. One class: the engine stand-in is global.</summary>
public class GameTests : IDisposable {
	/// <summary>
	/// Kept so that Dispose can give the console back.
	/// </summary>
	readonly TextWriter stdout_ = Console.Out;
	/// <summary>
	/// Collects all output: Program echoes each command as "&gt; line", and Debug.Log and
	/// AudioSource.PlayOneShot also write to the console.
	/// </summary>
	readonly StringWriter console_ = new StringWriter();
	Program game_;

	/// <summary>
	/// The console is captured before Program is built, so lines written during Awake, Start and
	/// the first frame also appear in Output.
	/// </summary>
	public GameTests() {
		Console.SetOut(console_);
		game_ = new Program();
	}

	public void Dispose() {
		Console.SetOut(stdout_);
		// Otherwise a test that sets the balance to 1 would leave the next test paid.
		ExampleLocalStoreInfo.CurrencyBalance = 0;
	}

	Scene Scene { get { return game_.scene; } }
	MainController.GameState State { get { return Scene.main.gameState_; } }

	/// <summary>
	/// Unlike Program.Main, nothing here catches exceptions, so a command that throws fails the
	/// test.
	/// </summary>
	void Run(params string[] lines) {
		foreach(string line in lines) game_.Run(line);
	}

	/// <summary>
	/// Splits on the same newline that Console.WriteLine writes; the last entry is the empty text
	/// after the final newline.
	/// </summary>
	string[] Output() { return console_.ToString().Split(Environment.NewLine); }

	/// <summary>
	/// Counts whole lines equal to the given one, so a repeated sound or store message is counted
	/// each time it appears.
	/// </summary>
	int Lines(string line) { return Output().Count(l => l == line); }

	/// <summary>
	/// Returns false both when no active object has the name and when the object's position is off
	/// screen.
	/// </summary>
	static bool InView(string name) {
		GameObject go = GameObject.Find(name);
		return go != null && Program.InView(go.transform);
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	/// <summary>
	/// Reads the object's first Renderer: the SpriteRenderer of a button, or the MeshRenderer of a
	/// text.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name).GetComponent<Renderer>().enabled; }

	/// <summary>The texts of the player slots on the screen.</summary>
	string[] Slots() {
		// Leaves out slots whose objects are off screen and keeps the list's order.
		return Scene.game.playerGroupList_.Where(p => InView(p.gameObject_.name)).Select(p => p.text_.text).ToArray();
	}

	/// <summary>
	/// For example, PlayerLabels(3) gives "Player 1", "Player 2" and "Player 3".
	/// </summary>
	static string[] PlayerLabels(int count) { return Enumerable.Range(1, count).Select(i => "Player " + i).ToArray(); }

	/// <summary>
	/// The first numPlayers_ slots, those in the current game.
	/// </summary>
	GameController.PlayerGroup[] Players() { return Scene.game.playerGroupList_.Take(Scene.game.numPlayers_).ToArray(); }

	[Fact]
	public void LaunchShowsTitleAndMenuWithTheCountLimits() {
		// The four back buttons belong to hidden panels, so none of them is on screen at launch.
		Assert.True(InView("Title") && InView("MenuStart"));
		Assert.False(InView("InstructionsBack") || InView("CreditsBack") || InView("GameBack") || InView("ScoreBack"));
		Assert.Equal("No. of Players:\n(3 - 15 players)", Text("PlayersLabel"));
		Assert.Equal("No. of Imposters:\n(Max. 5)", Text("ImpostersLabel"));
		Assert.Equal("No. of Fools:\n(Max. 5)", Text("FoolsLabel"));
	}

	[Fact]
	public void CountsTakeOnlyEntriesWithinTheRules() {
		// The type command finishes the touch keyboard that the tap opened. Both 16 and a word are
		// refused, leaving the count at 6.
		Run("tap PlayersBox");
		Assert.True(Scene.menu.buttons_.numberPlayersTextboxCollider_.transform.Find("GUI_TextBoxHighlight").GetComponent<Renderer>().enabled);
		Run("type 16", "tap PlayersBox", "type many");
		Assert.Equal("6", Text("PlayersCount"));
		// The expected maxima are the player count less the other count: 10 - 1 = 9 imposters,
		// then 10 - 9 = 1 fool. So 10 imposters and 2 fools are both refused.
		Run("tap PlayersBox", "type 10", "tap ImpostersBox", "type 10", "tap ImpostersBox", "type 9", "tap FoolsBox", "type 2");
		Assert.Equal(new[] { "10", "9", "1" }, new[] { Text("PlayersCount"), Text("ImpostersCount"), Text("FoolsCount") });
		Assert.Equal("No. of Imposters:\n(Max. 9)", Text("ImpostersLabel"));
		Assert.Equal("No. of Fools:\n(Max. 1)", Text("FoolsLabel"));
	}

	[Fact]
	public void StartRefusesABadSetUpAndOpensOneSlotAPlayer() {
		// With 3 players, 5 imposters and 1 fool, Start must leave the game in the menu; raising
		// the players to 7 lets it through.
		Run("tap ImpostersBox", "type 5", "tap PlayersBox", "type 3", "tap MenuStart", "wait 1");
		Assert.Equal(MainController.GameState.Menu, State);
		Run("tap PlayersBox", "type 7", "tap MenuStart", "wait 1");
		Assert.Equal(MainController.GameState.InputtingPlayerNames, State);
		Assert.Equal(PlayerLabels(7), Slots());
		// After going back to the menu, F2 opens name entry with eight slots.
		Run("tap GameBack", "wait 1", "key F2", "wait 1");
		Assert.Equal(PlayerLabels(8), Slots());
	}

	[Fact]
	public void NamesTakeOneToTenCharactersButNotABlank() {
		// Slots are tapped by the names their copies carry, starting from GUI_PlayerName0.
		Run("key F2", "wait 1", "tap GUI_PlayerName0");
		Assert.True(Scene.game.playerGroupList_[0].highlight_.enabled);
		// Bartholomew has 11 characters, and "type  " gives the keyboard a single space, since Run
		// takes everything after the first space. Both are refused, so only Ann is taken.
		Run("type Ann", "tap GUI_PlayerName1", "type Bartholomew", "tap GUI_PlayerName2", "type  ");
		Assert.Equal(new[] { "Ann", "Player 2", "Player 3" }, Slots().Take(3));
	}

	[Fact]
	public void PlayDealsEveryRoleAskedForAndWordsOfOneRow() {
		// 15 players with 9 imposters and 5 fools leave exactly one civilian.
		Run("tap PlayersBox", "type 15", "tap ImpostersBox", "type 9", "tap FoolsBox", "type 5", "tap MenuStart", "wait 1", "tap GameStart", "wait 1");
		Assert.Equal(MainController.GameState.Playing, State);
		Assert.Equal("Round 1", Text("GUI_RoundNumber"));
		GameController.PlayerGroup[] players = Players();
		string[] civilian = players.Where(p => p.role_ == "Civilian").Select(p => p.word_).Distinct().ToArray();
		string[] imposter = players.Where(p => p.role_ == "Imposter!").Select(p => p.word_).Distinct().ToArray();
		Assert.Equal(new[] { 1, 9, 5 }, new[] { "Civilian", "Imposter!", "Fool" }.Select(r => players.Count(p => p.role_ == r)));
		Assert.Single(civilian);
		Assert.Single(imposter);
		Assert.NotEqual(civilian[0], imposter[0]);
		// Both words must come from one row of Resources/data.xml, whose content attribute lists
		// words separated by " ^ ".
		Assert.Contains(XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "data.xml")).Descendants("row"),
			row => row.Attribute("content").Value.Split(" ^ ").Intersect(new[] { civilian[0], imposter[0] }).Count() == 2);
		// Each fool gets a single space as its word, and exactly one player, never a fool, has the
		// starter marker shown.
		Assert.All(players.Where(p => p.role_ == "Fool"), p => Assert.Equal(" ", p.word_));
		Assert.NotEqual("Fool", Assert.Single(players, p => p.starterMarker_.enabled).role_);
	}

	[Fact]
	public void ATapShowsTheWordAndAHoldTheRole() {
		// F2 and then F4 reach play. A tap shows the word, and a second tap shows the name again.
		Run("key F2", "wait 1", "key F4", "wait 1", "tap GUI_PlayerName0");
		GameController.PlayerGroup player = Scene.game.playerGroupList_[0];
		Assert.Equal(player.word_, player.text_.text);
		Run("tap GUI_PlayerName0");
		Assert.Equal("Player 1", player.text_.text);
		// hold with 1 second runs a Began frame, 30 Stationary frames and an Ended frame, which
		// brings up the role.
		Run("hold GUI_PlayerName0 1");
		Assert.Equal(player.role_, player.text_.text);
		Run("tap GUI_PlayerName0");
		Assert.Equal("Player 1", player.text_.text);
	}

	[Fact]
	public void NextRoundDealsAgain() {
		// Changing the round hides the shown word again.
		Run("key F2", "wait 1", "key F4", "wait 1", "tap GUI_PlayerName0", "tap NextRound");
		Assert.Equal("Round 2", Text("GUI_RoundNumber"));
		Assert.Equal("Player 1", Scene.game.playerGroupList_[0].text_.text);
		Run("key F4");
		Assert.Equal("Round 3", Text("GUI_RoundNumber"));
		// The eight players that F2 brings split into 6, 1 and 1.
		Assert.Equal(new[] { 6, 1, 1 }, new[] { "Civilian", "Imposter!", "Fool" }.Select(r => Players().Count(p => p.role_ == r)));
	}

	[Fact]
	public void InGameInstructionsHoldTheRoundAndTheBackButtonUntilClosed() {
		// While the in-game instructions are open, their button is hidden, its pressed art is
		// shown and the hint is blank.
		Run("key F2", "wait 1", "key F4", "wait 1", "tap GameInstructions", "wait 1");
		Assert.True(InView("GameInstructionsPanel"));
		Assert.False(Shown("GameInstructions"));
		Assert.True(Shown("GUI_Pressed"));
		Assert.Equal(" ", Text("Hint"));
		// None of these commands moves the game on: the round stays at 1 and the state stays
		// Playing.
		Run("tap NextRound", "tap GameBack", "key F4", "key F3", "wait 1");
		Assert.Equal("Round 1", Text("GUI_RoundNumber"));
		Assert.Equal(MainController.GameState.Playing, State);
		// F5 closes the panel and brings back the button and the hint.
		Run("key F5", "wait 1");
		Assert.False(InView("GameInstructionsPanel"));
		Assert.True(Shown("GameInstructions"));
		Assert.StartsWith("Marked player", Text("Hint"));
	}

	[Fact]
	public void BackButtonsKeysAndEscapeLeadToTheMenuWhereEscapeQuits() {
		// Each trip must end in the menu with the title on screen. "call Menu GoToScoring" invokes
		// that method on the Menu object's behaviours to reach the scoring screen.
		foreach(string[] trip in new[] {
			new[] { "tap MenuInstructions", "tap InstructionsBack" },
			new[] { "key F1", "key Escape" },
			new[] { "tap MenuCredits", "tap CreditsBack" },
			new[] { "key F4", "key F1" },
			new[] { "key F4", "key Escape" },
			new[] { "key F2", "tap GameBack" },
			new[] { "key F2", "key F3" },
			new[] { "key F2", "key F4", "key F3" },
			new[] { "key F2", "key F4", "key Escape" },
			new[] { "key F2", "key F4", "call Menu GoToScoring", "key F1" },
			new[] { "key F2", "key F4", "call Menu GoToScoring", "key Escape" },
		}) {
			// The wait 1 after every step lets one second, 30 frames, pass before the next step.
			foreach(string line in trip) Run(line, "wait 1");
			Assert.True(State == MainController.GameState.Menu && InView("MenuStart") && InView("Title"), string.Join(", ", trip));
		}
		Assert.False(Application.hasQuit);
		// Escape pressed in the menu itself sets Application.hasQuit.
		Run("key Escape");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void InstructionsOpenFromTheMenu() {
		Run("tap MenuInstructions", "wait 1");
		Assert.Equal(MainController.GameState.Instructions, State);
		Assert.True(InView("InstructionsBack"));
		Assert.False(InView("MenuStart") || InView("Title"));
	}

	[Fact]
	public void LetterBoxesBarATallScreenTopAndBottomOnly() {
		// A 1080x1920 screen gets bars 623 high at the top and bottom, leaving 1920 - 2 × 623 =
		// 674 rows: 1080 / 674 ≈ 1.60, the same as 2560 / 1600.
		Run("screen 1080 1920");
		Assert.Equal(new[] { new Rect(0, 0, 1080, 623), new Rect(0, 1297, 1080, 623) }, GUI.drawnRects);
		// Back at 2560x1600, two rectangles are still drawn, but each has zero area.
		Run("screen 2560 1600");
		Assert.Equal(new float[] { 0, 0 }, GUI.drawnRects.Select(r => r.width * r.height));
	}

	[Fact]
	public void BuyingAsksTheStoreWhichAnswersUnpaidUntilABalanceIsSet() {
		// Two purchase attempts are made, and the store answers unpaid to both.
		Run("tap MenuCredits", "wait 1", "tap Buy", "key F2");
		Assert.Equal(1, Lines("store: billing service started"));
		Assert.Equal(2, Lines("store: the purchase of full_version did not go through (unpaid)"));
		Assert.True(InView("Buy") && Shown("Buy") && !Shown("ThankYou"));
		// While demoVersion_ is true, a balance of 1 is not enough to show the purchase as done.
		Scene.main.demoVersion_ = true;
		ExampleLocalStoreInfo.CurrencyBalance = 1;
		Run("wait 1");
		Assert.True(Shown("Buy") && !Shown("ThankYou"));
		Scene.main.demoVersion_ = false;
		// Once demoVersion_ is cleared, the next Buy tap completes the purchase: the button hides,
		// the thank-you texts show, ads are disabled and the billing service stops.
		Run("wait 1", "tap Buy", "key F1");
		Assert.False(Shown("Buy"));
		Assert.True(Shown("ThankYou") && Shown("FullVersionTitle"));
		Assert.Contains("ads: disabled", Output());
		Assert.Equal(1, Lines("[sound] purchaseSound_"));
		Assert.Equal(2, Lines("[sound] buttonClickSound_"));
		Assert.Equal(1, Lines("store: billing service stopped"));
	}

	[Fact]
	public void BannersAreSetUpOnlyWhileUnpaidAndTryAppShowsAnAd() {
		const string horizontal = "ads: banner HORIZONTAL BANNER LEFT BOTTOM";
		const string vertical = "ads: banner VERTICAL SMART_BANNER BOTTOM CENTER_HORIZONTAL";
		// Two trips through scoring: the first leaves by ScoreBack, the second by Replay into the
		// countdown, with the device held upright.
		string[] play = { "key F2", "key F4", "call Menu GoToScoring", "wait 3", "tap TryApp", "tap ScoreBack", "wait 2",
			"key F2", "key F4", "call Menu GoToScoring", "wait 3", "tap Replay", "call CountDown GoToCountDown", "tilt 0 -1 0", "wait 3" };
		Run(play);
		string[] ads = Output().Where(l => l.StartsWith("ads: ")).ToArray();
		// The first nine ad lines must come in this order, and every later one must be the
		// vertical banner.
		Assert.Equal(new[] { "ads: AdBuddiz Android key set", "ads: AdBuddiz iOS key set", "ads: AdBuddiz ads cached",
			horizontal, "ads: AdBuddiz ad shown", "ads: disabled", vertical, horizontal, vertical }, ads.Take(9));
		Assert.NotEmpty(ads.Skip(9));
		Assert.All(ads.Skip(9), l => Assert.Equal(vertical, l));

		ExampleLocalStoreInfo.CurrencyBalance = 1;
		// A new Program resets the engine's globals but keeps the balance of 1, and clearing the
		// buffer leaves only this run's lines. No banner is set up, though TryApp still shows its
		// one ad.
		game_ = new Program();
		console_.GetStringBuilder().Clear();
		Run(play);
		Assert.DoesNotContain(Output(), l => l.StartsWith("ads: banner"));
		Assert.Equal(1, Lines("ads: AdBuddiz ad shown"));
	}

	[Fact]
	public void ScoringBringsInItsButtonsThenReplaysWithTheMenuCountsOrGoesBack() {
		// Four players are typed in the menu, and then F2 and F4 reach play.
		Run("tap PlayersBox", "type 4", "key F2", "wait 1", "key F4", "wait 1", "call Menu GoToScoring", "wait 1");
		Assert.Equal(MainController.GameState.Scoring, State);
		// One second into scoring its buttons are still off screen; three seconds later they are
		// in view.
		Assert.False(InView("GameBack") || InView("Replay"));
		Run("wait 3");
		Assert.True(InView("ScoreBack") && InView("Replay") && InView("TryApp"));
		Run("tap Replay", "wait 1");
		Assert.Equal(MainController.GameState.InputtingPlayerNames, State);
		// Replay opens name entry with the four players typed in the menu.
		Assert.Equal(PlayerLabels(4), Slots());
		Run("key F4", "wait 1", "call Menu GoToScoring", "wait 4", "tap ScoreBack", "wait 1");
		Assert.True(State == MainController.GameState.Menu && InView("MenuStart"));
	}

	[Fact]
	public void CountdownWaitsForTheDeviceUprightThenCountsFiveToOne() {
		// Until the device is held upright, the countdown shows its instruction and no time.
		Run("call CountDown GoToCountDown", "wait 1");
		Assert.Equal("Hold upright above head to begin.", Text("CountDownInstructions"));
		Assert.Equal("", Text("CountDownTime"));
		// tilt 0 -1 0 stands the device upright, and each second after that shows the next count.
		Run("tilt 0 -1 0");
		// The Select is lazy, so each wait 1 runs as Assert.Equal reads the next element, and the
		// six seconds pass in order.
		Assert.Equal(new[] { "5", "4", "3", "2", "1", "Start!" }, Enumerable.Range(0, 6).Select(i => {
			Run("wait 1");
			return Text("CountDownTime");
		}));
		// A timer sound plays with each of the six steps.
		Assert.Equal(6, Lines("[sound] timerSound_"));
	}
}
