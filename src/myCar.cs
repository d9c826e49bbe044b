/*
 * Tracks one race run in the race scene. At Start it reads menuController.selectedLevel to set the
 * lap goal (Levelrpm), the time limit on myPlayController and the pose of the lap trigger. It then
 * counts trigger entries and raises the static isLevelComplete and isGameOver flags, which
 * myPlayController polls each frame. Touching an object named "restricted" ends the run with a
 * slow-motion shot from the follow camera.
 */
using UnityEngine;
using EVP;

public class myCar : MonoBehaviour {
	public GameObject targetCounter;
	[Space(2)]
	public myPlayController playControllerComponent;
	[Space(2)]
	GameObject actionCam;

	/// <summary>
	/// Static flags shared with myPlayController. Start resets them, so a reload begins clean.
	/// </summary>
	public static bool isLevelComplete;
	public static bool isGameOver;

	/// <summary>
	/// Counts half laps: each entry into the targetCounter trigger adds 0.5.
	/// </summary>
	float rpm=0;
	public float Levelrpm;

	public UnityEngine.UI.Text lap ;

	// Use this for initialization
	void Start () {
		actionCam = GameObject.Find ("followCam");
		actionCam.SetActive (false);

		isLevelComplete = false;
		isGameOver = false;
		SetLevelLap();
		SetupTargetCounter();
	}

	void Update () {
		// Shows laps done over the goal, e.g. "1.5 / 3" after three trigger entries on a three-lap
		// level.
		lap.text = rpm +" / "+ Levelrpm;
	}

	void OnTriggerEnter(Collider other){
		if (other.gameObject.name == "restricted") {
			// Invoke runs on scaled time, so at 0.25 speed the 2.5 s delay lasts about 10 real
			// seconds before beNormal restores full speed.
			Time.timeScale = 0.25f;
			actionCam.SetActive (true);
			Invoke ("beNormal", 2.5f);
			isGameOver = true;
		}

		if(other.gameObject.name == "targetCounter"){  
			// Two entries make one lap, so a goal of 3 needs six entries. The >= test sets the
			// flag on the entry that reaches the goal.
			rpm+=0.5f;

			if(rpm >=Levelrpm ){
				isLevelComplete = true;
			}
		}
	}

	void beNormal()
	{
		Time.timeScale = 1.0f;
	}


	/// <summary>
	/// The loop acts only when i equals selectedLevel, so levels outside 1 to 30 leave Levelrpm and
	/// levelTime at their Inspector values. Car levels 1 to 15 use the level number as the lap
	/// goal, while bike levels subtract 15; for example, level 18 gives 3 laps and 80 seconds.
	/// </summary>
	void SetLevelLap(){
		for (int i = 1; i <= 30; i++) {
			if(menuController.selectedLevel == i){ 
				if(menuController.selectedLevel>=1 && menuController.selectedLevel <=15){
				Levelrpm = i;
				 }else{
					  Levelrpm = (menuController.selectedLevel-15);
				 }
			// Time limits are in seconds, grouped by level band. myPlayController.Start copies
			// levelTime into givenTargetTime for the timer bar, so the bar's full length is
			// whatever value is set when that Start runs.
			if(menuController.selectedLevel>=1 && (menuController.selectedLevel <4 )){
				playControllerComponent.levelTime = (100);
			}else if(menuController.selectedLevel ==4 || menuController.selectedLevel ==5){
					playControllerComponent.levelTime = (120);
			}else if(menuController.selectedLevel>=6 && menuController.selectedLevel <=8){
					playControllerComponent.levelTime =(150);
			}else if(menuController.selectedLevel>=9 && menuController.selectedLevel <=13){
					playControllerComponent.levelTime = (160);
			}else if(menuController.selectedLevel==14 || menuController.selectedLevel ==15){
					playControllerComponent.levelTime =(180);



					}else if(menuController.selectedLevel==16 ){//BIKE START
					playControllerComponent.levelTime = (60);
					}else if(menuController.selectedLevel==17 || menuController.selectedLevel == 18){
					playControllerComponent.levelTime = (80);
					}else if(menuController.selectedLevel == 19 || menuController.selectedLevel ==20){
					playControllerComponent.levelTime =(90);
					}else if(menuController.selectedLevel >= 21&& menuController.selectedLevel <=24){
					playControllerComponent.levelTime = (100);
					}else if(menuController.selectedLevel >= 25 && menuController.selectedLevel <=28){
					playControllerComponent.levelTime =(120);
					}else if(menuController.selectedLevel ==29|| menuController.selectedLevel == 30){
					playControllerComponent.levelTime =(100);
					}

					
				}
				
				
			}
		
	}

/// <summary>
/// Moves and scales the lap trigger to fit each level band's track: car bands sit near x -42.7 and
/// bike bands near x -35. The result depends only on selectedLevel, and levels outside 1 to 30 keep
/// the trigger's scene pose.
/// </summary>
void SetupTargetCounter(){
		for (int i = 1; i <=30; i++) {
			if(menuController.selectedLevel>=1 && (menuController.selectedLevel <=5)){
				targetCounter.transform.position = new Vector3 (-42.669f , 	16.4883f, -1.8199f);
				targetCounter.transform.rotation = Quaternion.Euler(359.547f , 18.2512f, 	0.1999f);
				targetCounter.transform.localScale = new Vector3 (0.25024f , 22.7029f, 1.0f);
				
			}else if(menuController.selectedLevel>=6 && (menuController.selectedLevel <=10)){
				targetCounter.transform.position = new Vector3 (-42.669f , 	16.4883f, -1.8199f);
				targetCounter.transform.rotation = Quaternion.Euler(359.547f , 18.2512f, 	0.1995f);
				targetCounter.transform.localScale = new Vector3 (0.2502f , 9.2799f, 1.0f);
				
				
			}else if(menuController.selectedLevel>=11 && (menuController.selectedLevel <=13)){
				targetCounter.transform.position = new Vector3 (-42.669f , 	22.942f, -1.8275f);
				targetCounter.transform.rotation = Quaternion.Euler(359.547f , 17.8278f, 	1.1095f);
				targetCounter.transform.localScale = new Vector3 (0.2502f , 4.278f, 1.0f);
				
			}else if(menuController.selectedLevel==14 || (menuController.selectedLevel ==15)){
				targetCounter.transform.position = new Vector3 (-42.669f , 	25.96f, -1.8275f);
				targetCounter.transform.rotation = Quaternion.Euler(359.547f , 17.8278f, 	1.1095f);
				targetCounter.transform.localScale = new Vector3 (0.2502f , 3.208f, 1.0f);
				
				
				
				
				
			}else if(menuController.selectedLevel>=16 && (menuController.selectedLevel <=18)){//BIKE START
				targetCounter.transform.position = new Vector3 (-35.144f, 	10.299f, 7.384f);
				targetCounter.transform.rotation = Quaternion.Euler (358.88f , 62.53f, 	0.457f);
				targetCounter.transform.localScale = new Vector3 (0.2502f , 16.01f, 1.0f);
				
			}else if(menuController.selectedLevel>=19 && (menuController.selectedLevel <=20)){
				targetCounter.transform.position = new Vector3 (-35.344f , 	21.299f, 7.36f);
				targetCounter.transform.rotation = Quaternion.Euler(358.88f , 62.53f, 	0.457f);
				targetCounter.transform.localScale = new Vector3 (0.2502f , 11.83f, 1.0f);
				
				
			}else if(menuController.selectedLevel>=21 && (menuController.selectedLevel <=24)){
				targetCounter.transform.position = new Vector3 (-35.35f , 	20.45f, 7.384f);
				targetCounter.transform.rotation = Quaternion.Euler(358.88f , 62.53f, 	0.457f);
				targetCounter.transform.localScale = new Vector3 (0.2502f , 7.01f, 1.0f);
				
				
			}else if(menuController.selectedLevel>=25 && (menuController.selectedLevel <=30)){
				targetCounter.transform.position = new Vector3 (-35.35f , 	23.45f, 7.384f);
				targetCounter.transform.rotation = Quaternion.Euler(358.88f , 62.53f, 	0.457f);
				targetCounter.transform.localScale = new Vector3 (0.2502f , 7.01f, 1.0f);
				
				
				
			}
			
		}
	}
}
