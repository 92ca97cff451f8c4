// Builds what the game's Unity scene would hold: every object and field the scripts use, wired as the
// inspector would. Positions are world units of the stand-in camera (x -8..8, y -5..5 on 2560x1600).
// Hidden panels move 12 units up or down, or 20 to a side; buttons inside a panel move 20 to the
// side, so that they stay off screen whichever way their panel has moved. Art is blank sprites.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the six controllers that the host and tests reach directly; other objects are reached
/// through these controllers' fields or by name through GameObject.Find.
/// </summary>
public class Scene {
	public readonly MainController main;
	public readonly MenuController menu;
	public readonly GameController game;
	public readonly CreditsController credits;
	public readonly ScoringController scoring;
	public readonly CountDownController countDown;

	/// <summary>
	/// Objects are added in the order their messages arrive: each root joins GameObject.sceneRoots
	/// as it is made, and Program.Send walks the roots in list order, depth first, so Main gets
	/// Awake, Start and Update before Ads, Menu and the rest. Every field is wired here, before the
	/// host sends Awake.
	/// </summary>
	public Scene() {
		GameObject mainObject = Add("Main", null, 0, 0, typeof(MainController), typeof(AudioSource), typeof(AspectRatioLetterBoxes));
		main = mainObject.GetComponent<MainController>();
		// Each public AudioClip field of MainController gets a clip named after that field, so a
		// clip played through AudioSource.PlayOneShot prints a line such as "[sound]
		// purchaseSound_", which the tests count.
		foreach(FieldInfo f in typeof(MainController).GetFields()) {
			if(f.FieldType == typeof(AudioClip)) f.SetValue(main, new AudioClip { name = f.Name });
		}
		mainObject.GetComponent<AspectRatioLetterBoxes>().letterBoxTexture = new Texture2D(1, 1);
		// One object carries both ad components, and the menu takes each of them from it below.
		GameObject ads = Add("Ads", null, 0, 0, typeof(AdvertisementManager), typeof(AdBuddizGameObjectManager));

		// Title and menu
		GameObject menuObject = Add("Menu", null, 0, 0, typeof(MenuController));
		menu = menuObject.GetComponent<MenuController>();
		menu.adManager_ = ads.GetComponent<AdvertisementManager>();
		menu.adBuddizManager_ = ads.GetComponent<AdBuddizGameObjectManager>();
		// Title sits at y 3.8, so its offset of 12 up would put it at 15.8, above the view's top
		// edge of 5.
		menu.movements_.titleMovement_ = Moves(Add("Title", null, 0, 3.8f, typeof(SpriteRenderer)), 0, 12);
		// The menu's own object moves 12 down, and every label, count box and button made under it
		// moves with it, because a child's world position is its parent's position plus its
		// localPosition.
		menu.movements_.mainMenuMovement_ = Moves(menuObject, 0, -12);
		menu.numPlayersInstructionsTextGui_ = Text("PlayersLabel", menuObject, -3, 2, "");
		menu.numImpostersInstructionsTextGui_ = Text("ImpostersLabel", menuObject, -3, 0.5f, "");
		menu.numFoolsInstructionsTextGui_ = Text("FoolsLabel", menuObject, -3, -1, "");
		// Each count box returns its collider and, through out, the text mesh of its number. The
		// starting counts are 6 players, 1 imposter and 1 fool.
		menu.buttons_.numberPlayersTextboxCollider_ = CountBox("Players", menuObject, 2, "6", out menu.numPlayersTextGui_);
		menu.buttons_.numberImpostersTextboxCollider_ = CountBox("Imposters", menuObject, 0.5f, "1", out menu.numImpostersTextGui_);
		menu.buttons_.numberFoolsTextboxCollider_ = CountBox("Fools", menuObject, -1, "1", out menu.numFoolsTextGui_);
		menu.buttons_.menuStartCollider_ = Button("MenuStart", menuObject, -5, -3.5f);
		menu.buttons_.creditsCollider_ = Button("MenuCredits", menuObject, 0, -3.5f);
		menu.buttons_.instructionsCollider_ = Button("MenuInstructions", menuObject, 5, -3.5f);

		// Instructions screen
		GameObject instructions = Add("Instructions", null, 0, 0, typeof(SpriteRenderer));
		// Moved by its offset, the instructions panel would sit at x 20, past the view's right
		// edge of 8.
		menu.movements_.instructionsMovement_ = Moves(instructions, 20, 0);
		menu.buttons_.instructionsBackCollider_ = Button("InstructionsBack", instructions, -6, -4);

		// Credits with the full-version purchase
		GameObject creditsObject = Add("Credits", null, 0, 0, typeof(CreditsController));
		credits = creditsObject.GetComponent<CreditsController>();
		credits.mainController_ = main;
		// Credits hide 20 units to the left, the opposite side from the instructions.
		menu.movements_.creditsMovement_ = Moves(creditsObject, -20, 0);
		menu.buttons_.creditsBackCollider_ = Button("CreditsBack", creditsObject, -6, -4);
		menu.buttons_.creditsBuyCollider_ = Button("Buy", creditsObject, 6, -4);
		// The Buy button's own SpriteRenderer is its background, so turning the background off
		// hides the art. Raycast checks only colliders, so the button's box can still be hit.
		credits.buyButtonBg_ = menu.buttons_.creditsBuyCollider_.GetComponent<SpriteRenderer>();
		credits.incentiveText1_ = Text("Incentive1", creditsObject, 0, 1, "Get the full version").GetComponent<MeshRenderer>();
		credits.incentiveText2_ = Text("Incentive2", creditsObject, 0, 0, "and play without ads").GetComponent<MeshRenderer>();
		credits.thankYouText_ = Text("ThankYou", creditsObject, 0, 1, "Thank you for buying the full version!").GetComponent<MeshRenderer>();
		credits.fullVersionTitleText_ = Text("FullVersionTitle", creditsObject, 0, 2, "Full version").GetComponent<MeshRenderer>();
		// The chained assignment disables both full-version texts, so at load the credits show
		// only the incentive lines. ThankYou shares Incentive1's spot at (0, 1).
		credits.thankYouText_.enabled = credits.fullVersionTitleText_.enabled = false;

		// Name entry and play; the player slots are made from the prefab in GameController.Awake
		GameObject gameObject = Add("Game", null, 0, 0, typeof(GameController));
		game = gameObject.GetComponent<GameController>();
		game.mainController_ = main;
		game.menuController_ = menu;
		menu.movements_.gameMovement_ = Moves(gameObject, 0, -12);
		game.gameInstructionsGui_ = Text("Hint", gameObject, 0, 0.45f, "");
		game.buttons_.gameBackCollider_ = Button("GameBack", gameObject, -6.5f, 4);
		game.buttons_.gameStartCollider_ = Button("GameStart", gameObject, 6, -4.2f);
		// GameStart has its own 20-unit offset, separate from the panel's 12 down. At x 6 plus 20
		// it is past the right edge whether or not the panel has moved down.
		game.movements_.gameStartButtonMovement_ = Moves(game.buttons_.gameStartCollider_.gameObject, 20, 0);
		game.buttons_.gameNextRoundCollider_ = Button("NextRound", gameObject, 2, -4.2f);
		game.movements_.gameNextRoundButtonMovement_ = Moves(game.buttons_.gameNextRoundCollider_.gameObject, 20, 0);
		game.buttons_.gameInstructionsCollider_ = Button("GameInstructions", gameObject, -2, -4.2f);
		game.movements_.gameInstructionsMovement_ = Moves(game.buttons_.gameInstructionsCollider_.gameObject, 20, 0);
		// GUI_Pressed starts disabled under the instructions button, and the tests read its
		// renderer to check the pressed look.
		Add("GUI_Pressed", game.buttons_.gameInstructionsCollider_.gameObject, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;
		game.movements_.nameInputBannerMovement_ = Moves(Text("NameBanner", gameObject, 0, 3, "Tap a name to change it").gameObject, 20, 0);
		// RoundBanner has only a Transform. It groups the round-number text, so a single movement
		// carries that text with it.
		GameObject roundBanner = Add("RoundBanner", gameObject, 0, 3);
		Text("GUI_RoundNumber", roundBanner, 0, 0, "");
		game.movements_.roundBannerMovement_ = Moves(roundBanner, 20, 0);
		game.movements_.instructionsPanelMovement_ = Moves(Add("GameInstructionsPanel", gameObject, 0, 0, typeof(SpriteRenderer)), 20, 0);
		// The slot prefab is built like any root, children included, and then taken out of
		// sceneRoots, so Find, FindObjectsOfType and Send no longer reach it. Copies made by
		// Instantiate join the scene as new roots. Its 4 by 0.8 box takes taps within 2 units
		// across and 0.4 up or down of its centre.
		GameObject slot = Add("PlayerSlot", null, 0, 0, typeof(BoxCollider), typeof(SpriteRenderer));
		slot.GetComponent<BoxCollider>().size = new Vector3(4, 0.8f, 1);
		Text("GUI_Text", slot, 0, 0, "");
		foreach(string part in new[] { "GUI_TextBoxGame", "GUI_TextBoxHighlight", "GUI_TextBoxMarker" }) {
			Add(part, slot, 0, 0, typeof(SpriteRenderer));
		}
		GameObject.sceneRoots.Remove(slot);
		game.playerEntityPrefab_ = slot.transform;

		// Scoring screen
		GameObject scoringObject = Add("Scoring", null, 0, 0, typeof(ScoringController));
		scoring = scoringObject.GetComponent<ScoringController>();
		scoring.mainController_ = main;
		menu.movements_.scoringMovement_ = Moves(scoringObject, 0, -12);
		GameObject words = Add("Words", scoringObject, 0, 0);
		// Ten word texts are laid out in two columns. An index below 5 goes to x -3 and the rest
		// to x 3, with y = 2 - i % 5. So GUI_Word0 is at (-3, 2), GUI_Word4 at (-3, -2) and
		// GUI_Word7 at (3, 0). Each gets a 2.5 by 0.8 collider so that a tap can hit it.
		for(int i = 0; i < 10; i++) {
			Text("GUI_Word" + i, words, i < 5 ? -3 : 3, 2 - i % 5, "").gameObject.AddComponent<BoxCollider>().size = new Vector3(2.5f, 0.8f, 1);
		}
		scoring.guiWordParent_ = words.transform;
		scoring.guiWordHighlight_ = Add("WordHighlight", scoringObject, 0, 0, typeof(SpriteRenderer)).transform;
		scoring.descriptionText_ = Text("Description", scoringObject, 0, -3, "");
		scoring.descriptionBgTrans_ = Add("DescriptionBg", scoringObject, 0, -3, typeof(SpriteRenderer)).transform;
		// The menu's buttons_ holds the colliders of the scoring buttons, while the scoring
		// controller holds their movements.
		menu.buttons_.scoreBackCollider_ = Button("ScoreBack", scoringObject, -6, -4);
		scoring.backButtonMovement_ = Moves(menu.buttons_.scoreBackCollider_.gameObject, 20, 0);
		menu.buttons_.replayCollider_ = Button("Replay", scoringObject, 0, -4);
		scoring.replayButtonMovement_ = Moves(menu.buttons_.replayCollider_.gameObject, 20, 0);
		menu.buttons_.tryAppCollider_ = Button("TryApp", scoringObject, 6, -4);
		scoring.tryAppButtonMovement_ = Moves(menu.buttons_.tryAppCollider_.gameObject, 20, 0);

		// Countdown
		GameObject countDownObject = Add("CountDown", null, 0, 0, typeof(CountDownController));
		countDown = countDownObject.GetComponent<CountDownController>();
		countDown.mainController_ = main;
		countDown.menuController_ = menu;
		countDown.countDownInstructionsTextGui_ = Text("CountDownInstructions", countDownObject, 0, 1, "");
		countDown.countDownTimeTextGui_ = Text("CountDownTime", countDownObject, 0, -0.5f, "");

		// The menu reaches main, game, credits and scoring through controllers_; countDown was
		// given main and menu directly above.
		menu.controllers_.mainController_ = main;
		menu.controllers_.gameController_ = game;
		menu.controllers_.creditsController_ = credits;
		menu.controllers_.scoringController_ = scoring;
	}

	/// <summary>
	/// localPosition is written after the parent because the parent setter keeps the world
	/// position. If it were written first, x and y would land as world coordinates, not as offsets
	/// from the parent. For example, GUI_Pressed at (0, 0) ends up at its button's (-2, -4.2).
	/// </summary>
	static GameObject Add(string name, GameObject parent, float x, float y, params Type[] components) {
		GameObject go = new GameObject(name, components);
		if(parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// A text object pairs a TextMesh with a MeshRenderer, so GetComponent&lt;Renderer&gt; finds
	/// the MeshRenderer and Program.Show prints the text.
	/// </summary>
	static TextMesh Text(string name, GameObject parent, float x, float y, string text) {
		TextMesh mesh = Add(name, parent, x, y, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// Every button is 3 by 1. MenuStart at (-5, -3.5) takes taps from x -6.5 to -3.5 and y -4 to
	/// -3 while its panel rests at the origin.
	/// </summary>
	static BoxCollider Button(string name, GameObject parent, float x, float y) {
		BoxCollider box = Add(name, parent, x, y, typeof(BoxCollider), typeof(SpriteRenderer)).GetComponent<BoxCollider>();
		box.size = new Vector3(3, 1, 1);
		return box;
	}

	/// <summary>A count's text box (e.g. PlayersBox) with its highlight and its number (PlayersCount).</summary>
	static BoxCollider CountBox(string count, GameObject menu, float y, string number, out TextMesh numberText) {
		// The box is an ordinary button at x 3.5 and the given y; the highlight and the number
		// both sit at its centre.
		BoxCollider box = Button(count + "Box", menu, 3.5f, y);
		Add("GUI_TextBoxHighlight", box.gameObject, 0, 0, typeof(SpriteRenderer));
		numberText = Text(count + "Count", box.gameObject, 0, 0, number);
		return box;
	}

	/// <summary>
	/// Unlike the other helpers, this one is not static, because each movement is given this
	/// scene's MainController.
	/// </summary>
	Movement Moves(GameObject go, float dx, float dy) {
		Movement movement = go.AddComponent<Movement>();
		movement.mainController_ = main;
		movement.offset_ = new Vector3(dx, dy, 0);
		return movement;
	}
}
