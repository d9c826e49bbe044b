/*
 * Drives the main menu by showing one panel at a time: main buttons, mode choice, the car or bike
 * level grid, help, settings or quit. It keeps the sound icons in step with the saved "volume" key
 * and hides lock overlays for levels that saved progress has unlocked. The is* flags record which
 * panel is open so that Escape in Update can step back one screen: from a level grid to the mode
 * choice, from other panels to the main buttons, and from the main buttons it toggles the quit
 * dialog. LoadSelectedLevel stores the chosen level in the static selectedLevel before loading
 * scene 1, where the race scripts read it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class menuController : MonoBehaviour
{

	/// <summary>
	/// Static so the value outlives the scene load. LoadSelectedLevel sets it, each menu Start
	/// resets it to 0, and the race scene reads it to pick the lap goal, time limit and target
	/// placement.
	/// </summary>
	public static int selectedLevel;

	public GameObject loadingImage;
	public GameObject settingDg;
	public GameObject helpDg;
	public GameObject quitDg;

	//Buttons GameObject
	public GameObject soundOn;
	public GameObject soundOff;
	public GameObject steeringBtn;
	public GameObject buttonsBtn;
	public GameObject tiltBtn;

	//Level Panel
	public GameObject levelSelectionDg_bike;
	public GameObject levelSelectionDg_car;

	//Mode Selection Panel
	public GameObject ModeSelectionDg;

	//Level lock Buttons
	public GameObject lockButton2;
	public GameObject lockButton3;
	public GameObject lockButton4;
	public GameObject lockButton5;
	public GameObject lockButton6;
	public GameObject lockButton7;
	public GameObject lockButton8;
	public GameObject lockButton9;
	public GameObject lockButton10;
	public GameObject lockButton11;
	public GameObject lockButton12;
	public GameObject lockButton13;
	public GameObject lockButton14;
	public GameObject lockButton15;

	public GameObject lockButton17;
	public GameObject lockButton18;
	public GameObject lockButton19;
	public GameObject lockButton20;
	public GameObject lockButton21;
	public GameObject lockButton22;
	public GameObject lockButton23;
	public GameObject lockButton24;
	public GameObject lockButton25;
	public GameObject lockButton26;
	public GameObject lockButton27;
	public GameObject lockButton28;
	public GameObject lockButton29;
	public GameObject lockButton30;

	public GameObject[] rootObj;

	public UnityEngine.UI.Image BikeSelectImage;
	public UnityEngine.UI.Image CarSelectImage;
	public GameObject mainCanvas;
	public GameObject mainButtons;

	[Space(5)]
	private bool isQuit;
	private bool isHelp;
	private bool isSetting;
	private bool isLevelSelection;
	private bool isModeSelection;


	public Sprite check;

	/// <summary>
	/// Static, so it lasts for the whole run across scene loads. The first LoadSelectedLevel shows
	/// an interstitial and clears it; after that, each return to the menu shows one in Start
	/// instead.
	/// </summary>
	static bool isFirstAd = true;

	// Use this for initialization
	void Start()
	{
		selectedLevel = 0;

		ModeSelectionDg.SetActive(false);
		isModeSelection = false;

		isLevelSelection = false;

		gotoMainPage(); 

		// A missing key reads as 0, so sound starts muted until the player turns it on. A stored
		// value other than 0 or 1 leaves both the volume and the icons untouched.
		if (PlayerPrefs.GetInt("volume") == 1)
		{
			AudioListener.volume = 1f;
			soundOn.SetActive(true);
			soundOff.SetActive(false);
		}
		if (PlayerPrefs.GetInt("volume") == 0)
		{
			AudioListener.volume = 0f;
			soundOn.SetActive(false);
			soundOff.SetActive(true);
		}


		// The saved value is the next car level to play, so a value of n removes the locks on
		// buttons 2 through n. For example, 4 (stored after clearing level 3) unlocks buttons 2, 3
		// and 4 but not 5. Level 1 has no lock button.
		if (PlayerPrefs.GetInt("levelComplete", 0) > 1)
		{
			lockButton2.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 2)
		{
			lockButton3.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 3)
		{
			lockButton4.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 4)
		{
			lockButton5.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 5)
		{
			lockButton6.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 6)
		{
			lockButton7.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 7)
		{
			lockButton8.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 8)
		{
			lockButton9.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 9)
		{
			lockButton10.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 10)
		{
			lockButton11.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 11)
		{
			lockButton12.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 12)
		{
			lockButton13.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 13)
		{
			lockButton14.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelComplete", 0) > 14)
		{
			lockButton15.SetActive(false);
		}

		// Bike levels run from 16 to 30 under their own key, and level 16 has no lock. A stored 18
		// unlocks buttons 17 and 18.
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 16)
		{
			lockButton17.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 17)
		{
			lockButton18.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 18)
		{
			lockButton19.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 19)
		{
			lockButton20.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 20)
		{
			lockButton21.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 21)
		{
			lockButton22.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 22)
		{
			lockButton23.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 23)
		{
			lockButton24.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 24)
		{
			lockButton25.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 25)
		{
			lockButton26.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 26)
		{
			lockButton27.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 27)
		{
			lockButton28.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 28)
		{
			lockButton29.SetActive(false);
		}
		if (PlayerPrefs.GetInt("levelCompleteBike", 0) > 29)
		{
			lockButton30.SetActive(false);
		}


		if (! isFirstAd)
		{
			AdsManager.ShowAdmobInterstitial();
		}


		AdsManager.ShowBanner();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Only one branch runs per key press. The quit flag toggles only when no other panel is
		// open, so a second Escape on the quit dialog goes back through gotoMainPage.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (isHelp || isSetting || isLevelSelection || isModeSelection)
			{
				if (isLevelSelection)
				{
					playButton();
				}
				else
				{
					gotoMainPage();
				}
			}
			else
			{
				isQuit = !isQuit;
				if (isQuit)
				{
					quitDg.SetActive(true);
					mainButtons.SetActive(false);
				}
				else
				{
					gotoMainPage();
				}
			}
		}
		
	}


	/// <summary>
	/// Only marks and saves the choice. activateLevelPanel later reads the "mode" key to decide
	/// which level grid to open.
	/// </summary>
	public void saveSelectedCarMode(){
		BikeSelectImage.gameObject.SetActive(false);
		CarSelectImage.gameObject.SetActive(true);
		PlayerPrefs.SetString("mode","carMode");
	}

	public void saveSelectedBikeMode(){
		BikeSelectImage.gameObject.SetActive(true);
		CarSelectImage.gameObject.SetActive(false);
		PlayerPrefs.SetString("mode","bikeMode");
	}

	public void activateLevelPanel(){
		AdsManager.ShowBanner();
		mainCanvas.SetActive(true);
		ModeSelectionDg.SetActive(false);

		// Any value other than carMode, including an unset key, opens the bike grid.
		string mode = PlayerPrefs.GetString ("mode");
		if (mode.Equals ("carMode")) {
			levelSelectionDg_car.SetActive (true);
		} else {
			levelSelectionDg_bike.SetActive (true);
		}

	}

	/// <summary>
	/// Unlike activateLevelPanel, this also sets isLevelSelection, so Escape returns to the mode
	/// panel.
	/// </summary>
	public void carModeButton(){
		PlayerPrefs.SetString ("mode", "carMode");

		isLevelSelection = true;
		levelSelectionDg_car.SetActive(true);
		
		isModeSelection = false;
		ModeSelectionDg.SetActive(false);
	}


	public void bikeModeButton(){
		PlayerPrefs.SetString ("mode", "bikeMode");

		isLevelSelection = true;
		levelSelectionDg_bike.SetActive(true);

		isModeSelection = false;
		ModeSelectionDg.SetActive(false);
	}



	/// <summary>
	/// Update also calls this as the Escape target from a level grid. It closes both grids and
	/// clears isLevelSelection, so the next Escape returns to the main buttons.
	/// </summary>
	public void playButton()
	{
		mainButtons.SetActive(false);
		ModeSelectionDg.SetActive(true);
		isModeSelection = true;
		
		levelSelectionDg_car.SetActive(false);
		levelSelectionDg_bike.SetActive (false);
		isLevelSelection = false;
	}

	public void helpButton()
	{
		isHelp = true;
		helpDg.SetActive(true);
		AdsManager.HideBanner();
	}

	public void moreButton()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Developer");
	}

	/// <summary>
	/// Wired to the visible sound-on icon, so pressing it mutes: it applies and saves volume 0 and
	/// swaps the icons. soundOffButton is its mirror.
	/// </summary>
	public void soundOnButton()
	{
		AudioListener.volume = 0.0F;
		PlayerPrefs.SetInt("volume", 0);
		soundOn.SetActive(false);
		soundOff.SetActive(true);
	}
	public void soundOffButton()
	{
		AudioListener.volume = 1.0F;
		PlayerPrefs.SetInt("volume", 1);
		soundOn.SetActive(true);
		soundOff.SetActive(false);
	}
	
	public void yesButton()
	{
		Application.Quit();
	}

	/// <summary>
	/// Resets every panel and flag to the main-button state. Clearing isModeSelection lets the
	/// Escape handler treat the menu as idle. The sound icons are re-synced from the saved key,
	/// using the same default of 0 as Start.
	/// </summary>
	public void gotoMainPage()
	{
		mainButtons.SetActive(true);

		isModeSelection = false;
		ModeSelectionDg.SetActive(false);

		loadingImage.SetActive(false);
		settingDg.SetActive(false);
		levelSelectionDg_bike.SetActive(false);
		levelSelectionDg_car.SetActive (false);
		helpDg.SetActive(false);
		quitDg.SetActive(false);
		
		
		isQuit = false;
		isHelp = false;
		isSetting = false;
		isLevelSelection = false;
		
		
		
		
		int currentValue = PlayerPrefs.GetInt("volume", 0);
		if (currentValue == 0)
		{
			soundOn.SetActive(false);
			soundOff.SetActive(true);
		}
		
		if (currentValue == 1)
		{
			soundOn.SetActive(true);
			soundOff.SetActive(false);
		}
		AdsManager.ShowBanner();
	}

	/// <summary>
	/// The level number is stored before scene 1 loads so the race scripts can read it in their
	/// Start. The first call also uses up the one-time interstitial.
	/// </summary>
	public void LoadSelectedLevel(int levelNo)
	{
		selectedLevel = levelNo;
		Application.LoadLevel(1);
		loadingImage.SetActive(true);
		
		if (isFirstAd)
		{
			AdsManager.ShowAdmobInterstitial();
			isFirstAd = false;
		}
		AdsManager.HideBanner();
	}

}
