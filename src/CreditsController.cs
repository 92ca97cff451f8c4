/*
 * Tracks whether the full version has been bought and reports how many words the updated word
 * lists add. Each frame Update checks the store balance. Once it is positive outside demo mode,
 * the buy prompts are hidden, the thank-you texts are shown, ads are disabled and purchaseState_
 * moves to Purchased.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using Soomla.Example;

public class CreditsController : MonoBehaviour {

	public enum PurchaseState {
		None,
		Purchasing,
		Purchased
	}
	
	[System.NonSerialized]
	public PurchaseState purchaseState_;

	public MainController mainController_;
	public SpriteRenderer buyButtonBg_;
	public MeshRenderer incentiveText1_;
	public MeshRenderer incentiveText2_;
	public MeshRenderer thankYouText_;
	public MeshRenderer fullVersionTitleText_;

	private float extraWords_ = -1.0f;


	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		CheckIfBought();
	}

	public void CheckIfBought() {
        if ((ExampleLocalStoreInfo.CurrencyBalance > 0) && (!mainController_.demoVersion_)) {
			buyButtonBg_.enabled = false;
			incentiveText1_.enabled = false;
			incentiveText2_.enabled = false;
			thankYouText_.enabled = true;
			fullVersionTitleText_.enabled = true;
            AdvertisementHandler.DisableAds();

			// Moving to Purchased keeps later frames from replaying the sound.
			if(purchaseState_ == PurchaseState.Purchasing) {
				purchaseState_ = PurchaseState.Purchased;

				// For the first purchase, play a sound.
				mainController_.audio.PlayOneShot(mainController_.purchaseSound_);
			}
			else if (purchaseState_ == PurchaseState.None) {

				// Just in case someone had purchase in previous versions,
				// don't play a sound on their first startCheck for this version.
				purchaseState_ = PurchaseState.Purchased;
			}
		}
	}

	public void DisplayExtraWords() {
		if(extraWords_ > 0.0f) return;

		int originalWords = LoadXmlAndAddWords("dataNormal")
			+ LoadXmlAndAddWords("dataDifficult");

		int newWords = LoadXmlAndAddWords("dataNormal_updated")
			+ LoadXmlAndAddWords("dataDifficult_updated");

		// For example, 300 original and 350 updated words give 50. A result of zero or less leaves
		// the guard open, so the count is redone on the next call.
		extraWords_ = newWords - originalWords;
	}

	private int LoadXmlAndAddWords(string fileName) {
		int wordCount = 0;
		TextAsset Xml = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
		
		XmlTextReader reader = new XmlTextReader(new StringReader(Xml.text));
		reader.XmlResolver = null;
		while(reader.Read()) {
			// End tags carry no attributes, so each element with an itype attribute is counted
			// once.
			if(reader.GetAttribute("itype") != null) {
				wordCount++;
			}
		}

		return wordCount;
	}
}
