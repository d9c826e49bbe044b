/*
 * Runs the race scene's HUD and flow. On-screen buttons set static input flags, and FixedUpdate
 * turns the steer flags into a ramped steerInput. dec counts the time limit down once per second,
 * and Update polls myCar's static flags to show the complete or game-over dialog, save progress
 * and request ads. firstTimeAd is a one-shot latch so each event acts once until resumeButton
 * resets it. Pause, game over and level complete all set Time.timeScale to 0, which also halts the
 * repeating countdown.
 */
using UnityEngine;
using EVP;

public class myPlayController : MonoBehaviour
{
	/// <summary>
	/// Static so the input flags can be read without a reference to this component; Start clears
	/// them on each scene load.
	/// </summary>
	public static bool isRaceBtn;
	public static bool isBrakeBtn;
	public static bool isReverseBtn;
	public static bool isLeftBtn;
	public static bool isRightBtn;
	
	public GameObject pauseDg;
	public GameObject controllerDg;
	public GameObject levelCompleteDg;
	public GameObject gameOverDg;
	
	bool isPause;
	
	public float levelTime;
	public UnityEngine.UI.Text timerText;
	public UnityEngine.UI.Image timeBar;
	
	bool firstTimeAd;
	float givenTargetTime;
	GameObject warning;



	public SmoothLookAt smoothComponent;
	int cameraPos = 1;

	void Start() {
		cameraPos = 1;
		smoothComponent.enabled = true;
		givenTargetTime = levelTime;
		warning = GameObject.Find ("warning");
		Time.timeScale = 1;
		gameOverDg.SetActive (false);
		firstTimeAd = true;
		InvokeRepeating("dec", 1, 1);

		levelCompleteDg.SetActive (false);
		
		isPause = false;
		controllerDg.SetActive(true);
		myPlayController.isRaceBtn = false;
		myPlayController.isBrakeBtn = false;
		myPlayController.isReverseBtn = false;
		myPlayController.isLeftBtn = false;
		myPlayController.isRightBtn = false;
		VehicleStandardInput.steerInput = 0;
		AdsManager.HideBanner();
	}
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.T)){
			cameraButton();
		}

		// Latching firstTimeAd stops later frames from scheduling the ad again.
		if (myCar.isGameOver && firstTimeAd) {
			Invoke ("gameOverAd", 5.9f);
			firstTimeAd = false;
		}
		
		
		if(Input.GetKeyDown(KeyCode.Escape) && !myCar.isLevelComplete && !myCar.isGameOver){			
			isPause = !isPause;
			
			if (isPause && firstTimeAd)
			{
				AdsManager.ShowStaticInterstitial();
				controllerDg.SetActive(false);
				pauseDg.SetActive(true);
				
				firstTimeAd = false;
				Time.timeScale = 0;
			}
			else
			{
				resumeButton();
			}
			
			
		}
		
		if (myCar.isLevelComplete && firstTimeAd)
		{
			levelComplete();
			
			firstTimeAd = false;

			// Progress stores the next level to unlock and only ever grows. A missing bike key
			// counts as 16, so clearing level 16 stores 17, which unlocks lockButton17 in the
			// menu.
			if(PlayerPrefs.GetString ("mode") == "bikeMode"){
				if (PlayerPrefs.GetInt("levelCompleteBike",16) <= menuController.selectedLevel)
					PlayerPrefs.SetInt("levelCompleteBike",menuController.selectedLevel+1);
			}
			else
			{
				if (PlayerPrefs.GetInt("levelComplete") <= menuController.selectedLevel)
					PlayerPrefs.SetInt("levelComplete",menuController.selectedLevel+1);
			}
			AdsManager.ShowStaticInterstitialUnityPriority();
			
		}
		if (myCar.isGameOver)
		{
			Invoke ("gameOver", 6.0f);
		}
	}

	void FixedUpdate()
	{
		if (isLeftBtn)
		{
			// Ramps toward full left at 5 units per second. From a right turn of 0.4, the first
			// step clamps to 0, so steering snaps to centre before turning left; with a 0.02 s
			// step it then reaches -1 in ten steps.
			VehicleStandardInput.steerInput = -Mathf.Clamp01(-VehicleStandardInput.steerInput + Time.deltaTime * 5);
		}
		
		
		if (isRightBtn)
		{
			VehicleStandardInput.steerInput = Mathf.Clamp01(VehicleStandardInput.steerInput + Time.deltaTime * 5);
		}
		
	}
	
	void gameOverAd()
	{
		AdsManager.ShowStaticInterstitialUnityPriority();
	}

	
	#region Button Controllers
	
	public void raceBtnUp()
	{
		isRaceBtn = false;
		
	}
	public void raceBtnDown()
	{
		isRaceBtn = true;
	}
	public void reverseBtnUp()
	{
		isReverseBtn = false;
	}
	
	public void reverseBtnDown()
	{
		isReverseBtn = true;
	}
	public void brakeBtnUp()
	{
		isBrakeBtn = false;
	}
	public void brakeBtnDown()
	{
		isBrakeBtn = true;
	}
	public void leftSteerBtnUp()
	{
		isLeftBtn = false;
		VehicleStandardInput.steerInput = 0;
	}
	
	public void leftSteerBtnDown()
	{
		isLeftBtn = true;
	}
	
	public void rightSteerBtnUp()
	{
		isRightBtn = false;
		VehicleStandardInput.steerInput = 0;
		
	}
	
	public void rightSteerDown()
	{
		isRightBtn = true;
		
	}
	
	#endregion
	
	
	public void pauseButton()
	{
		if (!myCar.isLevelComplete && !myCar.isGameOver)
		{
			Time.timeScale = 0;
			AdsManager.ShowStaticInterstitialUnityPriority();
			isPause = true;
			
			controllerDg.SetActive(false);
			pauseDg.SetActive(true);
		}
		
	}
	
	public void homeButton()
	{
		Application.LoadLevel(0);
	}
	
	
	void loadLevel()
	{
		Application.LoadLevel(0);
	}
	public void restartButton()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void resumeButton()
	{
		Time.timeScale = 1;
		firstTimeAd = true;
		controllerDg.SetActive(true);
		pauseDg.SetActive(false);
		isPause = false;
	}
	
	public void nextButtonMethod()
	{
		menuController.selectedLevel++;  
		Application.LoadLevel(1);
	}
	void dec()
	{
		levelTime--;
		
		// The fill is the share of time left, e.g. 120 of 150 seconds gives 0.8.
		timeBar.fillAmount = (levelTime / givenTargetTime);
		timerText.text = levelTime.ToString();
		
		if (levelTime <= 0)
		{
			gameOver();
		}
		
	}
	
	public void warningImageClick()
	{
		Time.timeScale = 1;
		warning.SetActive(false);
	}
	void gameOver()
	{
		myCar.isGameOver = true;
		Time.timeScale = 0;
		gameOverDg.SetActive(true);
		
	}
	
	void levelComplete()
	{
		Time.timeScale = 0;
		
		levelCompleteDg.SetActive(true);
		
		PlayerPrefs.SetInt("PlayerXP", PlayerPrefs.GetInt("PlayerXP") + 3000);
		
	}

	public void cameraButton(){
		if (!myCar.isLevelComplete && !myCar.isGameOver){
			cameraPos++;
			// cameraPos starts at 1, so presses cycle through 2, 3, then 1: a raised follow view,
			// a low follow view, and a fixed top-down view with the look-at script turned off.
			if (cameraPos == 1) {
				Camera.main.transform.position = new Vector3 (-26.7f, 52.2f, -22.1f);
				Camera.main.transform.rotation = Quaternion.Euler (new Vector3(65.0f,0,0.0f));
				smoothComponent.enabled = false;
			}
			if (cameraPos == 2) {
				Camera.main.transform.position = new Vector3 (-26.7f, 30.0f, -6.9f);
				smoothComponent.enabled = true;
			}
			if (cameraPos == 3) {
				Camera.main.transform.position = new Vector3 (-26.7f, 10.0f, -6.9f);
				smoothComponent.enabled = true;
				cameraPos = 0;
			}
		}
	}
}
