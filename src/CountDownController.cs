/*
 * Runs a countdown before a round. GoToCountDown clears the display and the upright flag, and
 * Update then polls the accelerometer each frame until the device is held upright. From that
 * moment it counts down from 5 to "Start!", playing a tick sound on each new number. On frames
 * where the count reads 4, outside the editor, it starts banner ads when the player has no
 * currency or the demo flag is set.
 */
using UnityEngine;
using Soomla.Example;

public class CountDownController : MonoBehaviour {

	public MainController mainController_;
	public MenuController menuController_;
	private bool upright_ = false;

	public TextMesh countDownInstructionsTextGui_;
	public TextMesh countDownTimeTextGui_;
	public float timerMax_ = 6.5f;

	private float startTime_;
	private int prevTime_;

	void Start () {
	}
	
	void Update () {
		if(!upright_) {
			AccelerometerCheck();
		} else {
			// The cast truncates toward zero: 1 s after start gives (int)5.5 = 5, and 6.2 s gives
			// (int)0.3 = 0, which shows "Start!".
			int timeRemaining = (int)(timerMax_ - (Time.time - startTime_));

			if(timeRemaining > 5) timeRemaining = 5;
            if((timeRemaining == 4) && (!Application.isEditor)) {
                if ((ExampleLocalStoreInfo.CurrencyBalance == 0) || (mainController_.demoVersion_))
                {
                    menuController_.adManager_.InitializeAds(AdvertisementHandler.AdvOrientation.VERTICAL, AdvertisementHandler.AdvSize.SMART_BANNER, AdvertisementHandler.Position.BOTTOM, AdvertisementHandler.Position.CENTER_HORIZONTAL);
                }
            }
            if (timeRemaining > 0) {
				countDownTimeTextGui_.text = timeRemaining.ToString();

				// prevTime_ starts at 0, so the first number shown also ticks.
				if(timeRemaining != prevTime_) {
					prevTime_ = timeRemaining;
					mainController_.audio.PlayOneShot(mainController_.timerSound_);
				}
			} else if (timeRemaining > -1 && countDownTimeTextGui_.text != "Start!") {

				mainController_.audio.PlayOneShot(mainController_.timerSound_);
				countDownTimeTextGui_.text = "Start!";
			}
		}
	}
	
	public void GoToCountDown() {
		//set the first and last line of the instructions for the gui
		countDownInstructionsTextGui_.text = "Hold upright above head to begin.";
        countDownTimeTextGui_.text = System.String.Empty;
		upright_ = false;
		
	}

	void AccelerometerCheck() {
		// Lying flat the device reads gravity along z, (0, 0, -1); held upright the screen stands and
		// z is near 0. The count starts from that moment.
		if(Input.acceleration.z > -0.5f && Input.acceleration.z < 0.5f) {
			upright_ = true;
			startTime_ = Time.time;
		}
	}
}
