/*
 * Plays the example program in xUnit tests and checks the scenes and printed lines that result.
 * The constructor sends Console output into a fresh StringWriter, resets the shared statics
 * (prefs, timeScale, volume, a private menuController flag) and rebuilds the menu with
 * Program.Start. Play feeds commands to Program.Run, Active and Text read the scene through
 * GameObject.Find, which sees only active objects, and Printed counts exact lines of output.
 * StartWith stores a pref and restarts, so prefs set before it reach the menu it builds.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's statics live for the whole process, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example program from a clean state and plays it with the commands a user
/// types (";" between them), then reads the scene's objects and what the program printed.
/// </summary>
public class JobTests {
	StringWriter output = new StringWriter();

	public JobTests() {
		Console.SetOut(output);
		Engine.prefs.Clear();
		Time.timeScale = 1;
		AudioListener.volume = 1;
		// menuController's private static isFirstAd is put back to true, because a static keeps
		// whatever an earlier test left in it.
		typeof(menuController).GetField("isFirstAd", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		// Start clears Engine.quit and builds scene 0 anew, so each test begins on the menu.
		Program.Start();
	}

	void Play(string commands) {
		// Only "; " with its space splits commands. Run stops reading once a script quits, so
		// later commands are dropped: in MenuButtonsNavigateOpenTheStoreAndQuit, show after
		// yesButton never runs, which is why "scene 0" is never printed.
		Program.Run(new StringReader(commands.Replace("; ", "\n")));
	}

	int Printed(string line) {
		return output.ToString().Split('\n').Count(l => l == line);
	}

	static bool Active(string name) {
		return GameObject.Find(name) != null;
	}

	static string Text(string name) {
		// Expects the Text to be the object's first component, as Place makes it; an inactive or
		// missing object gives a NullReferenceException.
		return ((Text)GameObject.Find(name).components[0]).text;
	}

	/// <summary>Starts the program again with saved progress.</summary>
	static void StartWith(string key, int value) {
		// Engine.prefs is cleared only in the constructor, so this value and any set before it
		// reach the menu that Start rebuilds.
		PlayerPrefs.SetInt(key, value);
		Program.Start();
	}

	/// <summary>
	/// Loads level 1, gives one frame for the load, enters the lap trigger twice for a full lap of
	/// the level's one, then gives one more frame before the checks.
	/// </summary>
	const string completeLevel1 = "click LoadSelectedLevel 1; wait 0.02; enter targetCounter; enter targetCounter; wait 0.02";

	[Fact]
	public void MenuOpensWithDialogsHiddenMutedAndLockedWithoutSave() {
		Assert.True(Active("mainButtons"));
		Assert.False(Active("ModeSelectionDg") || Active("helpDg") || Active("quitDg") || Active("loadingImage") || Active("levelSelectionDg_car"));
		Assert.Equal(0, AudioListener.volume);
		Assert.True(Active("soundOff") && !Active("soundOn") && Active("lockButton2") && Active("lockButton17"));
		Assert.True(Printed("AdsManager: banner shown") > 0);
		Assert.Equal(0, Printed("AdsManager: AdMob interstitial shown"));

		PlayerPrefs.SetInt("volume", 1);
		PlayerPrefs.SetInt("levelCompleteBike", 18);
		// Car progress 5 and bike progress 18 are expected to leave lockButton6 and lockButton19
		// as the first locked buttons of each range.
		StartWith("levelComplete", 5);
		Assert.Equal(1, AudioListener.volume);
		Assert.True(Active("soundOn") && !Active("soundOff"));
		Assert.False(Active("lockButton5") || Active("lockButton17") || Active("lockButton18"));
		Assert.True(Active("lockButton6") && Active("lockButton19"));

		Play("click LoadSelectedLevel 1; wait 0.02; click homeButton; wait 0.02; click LoadSelectedLevel 1; wait 0.02; click homeButton; wait 0.02");
		Assert.Equal(3, Printed("AdsManager: AdMob interstitial shown"));
	}

	[Fact]
	public void ModeChoiceOpensItsPanelAndIsSaved() {
		Play("click carModeButton");
		Assert.True(Active("levelSelectionDg_car") && !Active("ModeSelectionDg"));
		Assert.Equal("carMode", PlayerPrefs.GetString("mode"));

		Play("click gotoMainPage; click saveSelectedBikeMode; click activateLevelPanel");
		Assert.True(Active("BikeSelectImage") && !Active("CarSelectImage"));
		Assert.Equal("bikeMode", PlayerPrefs.GetString("mode"));
		Assert.True(Active("levelSelectionDg_bike") && !Active("levelSelectionDg_car"));
	}

	[Fact]
	public void MenuButtonsNavigateOpenTheStoreAndQuit() {
		Play("click playButton");
		Assert.True(Active("ModeSelectionDg") && !Active("mainButtons"));
		Play("click helpButton");
		Assert.True(Active("helpDg"));
		Assert.Equal(1, Printed("AdsManager: banner hidden"));
		Play("click gotoMainPage");
		Assert.True(Active("mainButtons") && !Active("helpDg") && !Active("ModeSelectionDg"));

		Play("click moreButton; click yesButton; show");
		Assert.Equal(1, Printed("Application.OpenURL https://play.google.com/store/apps/developer?id=Example+Developer"));
		Assert.Equal(1, Printed("Application.Quit"));
		Assert.DoesNotContain("scene 0", output.ToString());
	}

	[Fact]
	public void SoundButtonsMuteUnmuteAndTheNextStartKeepsIt() {
		Play("click soundOffButton");
		Assert.Equal(1, AudioListener.volume);
		// Start keeps the prefs, so the rebuilt menu reads back the volume that the click saved.
		Program.Start();
		Assert.Equal(1, AudioListener.volume);
		Assert.True(Active("soundOn") && !Active("soundOff"));

		Play("click soundOnButton");
		Assert.Equal(0, AudioListener.volume);
		// A default of 1 makes the check prove that 0 was stored rather than the key being absent.
		Assert.Equal(0, PlayerPrefs.GetInt("volume", 1));
		Assert.True(Active("soundOff") && !Active("soundOn"));
	}

	[Fact]
	public void LevelStartLoadsTheRaceAndRefusesLockedLevels() {
		Play("click LoadSelectedLevel 2");
		// Program.Click refuses the locked level itself and never reaches the script, so no
		// loading image shows.
		Assert.Equal(1, Printed("locked: level 2"));
		Assert.False(Active("loadingImage"));

		Play("click LoadSelectedLevel 1");
		Assert.True(Active("loadingImage"));
		Assert.Equal(1, menuController.selectedLevel);
		Assert.Equal(1, Printed("AdsManager: AdMob interstitial shown"));
		Assert.Equal(1, Printed("AdsManager: banner hidden"));
		// LoadLevel only marks the scene; the next frame starts by loading it, so loadedLevel is
		// still 0 before this wait.
		Play("wait 0.02");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Active("playController"));
	}

	[Fact]
	public void LevelSetupSetsLapsTimeAndTheLapTrigger() {
		StartWith("levelCompleteBike", 18);
		// The first frame of a wait completes a pending load, so wait 1.02, 51 frames, leaves 50
		// frames, one second at timeScale 1, for the race scripts.
		Play("click LoadSelectedLevel 18; wait 1.02");
		Assert.Equal("0 / 3", Text("lap"));
		Assert.Equal("79", Text("timerText"));
		Transform target = GameObject.Find("targetCounter").transform;
		// Vector3 equality here compares the fields exactly, so the expected floats must match the
		// script's values to the last bit.
		Assert.Equal(new Vector3(-35.144f, 10.299f, 7.384f), target.position);
		Assert.Equal(new Vector3(0.2502f, 16.01f, 1.0f), target.localScale);
	}

	[Fact]
	public void EachTriggerEntryAddsHalfALap() {
		Play("click LoadSelectedLevel 1; wait 0.02; enter targetCounter; wait 0.02");
		Assert.Equal("0.5 / 1", Text("lap"));
		Assert.False(Active("levelCompleteDg"));
		Play("enter targetCounter; wait 0.02");
		Assert.Equal("1 / 1", Text("lap"));
		Assert.True(Active("levelCompleteDg"));
	}

	[Fact]
	public void LevelCompleteStopsTimeAddsXpAndSavesProgress() {
		PlayerPrefs.SetInt("PlayerXP", 1000);
		Play("click LoadSelectedLevel 1; wait 1.02; enter targetCounter; enter targetCounter; wait 2");
		Assert.Equal(0, Time.timeScale);
		// With timeScale 0 each frame's deltaTime and Invoke clock step are 0.02 × 0 = 0, so
		// during wait 2 the timer shown at 99 cannot move.
		Assert.Equal("99", Text("timerText"));
		Assert.True(Active("levelCompleteDg"));
		Assert.Equal(4000, PlayerPrefs.GetInt("PlayerXP"));
		Assert.Equal(2, PlayerPrefs.GetInt("levelComplete"));
		Assert.Equal(1, Printed("AdsManager: static interstitial (Unity first) shown"));
	}

	[Fact]
	public void CountdownDropsEachSecondAndEndsTheGameAtZero() {
		Play("click LoadSelectedLevel 1; wait 1.02");
		Assert.Equal("99", Text("timerText"));
		Assert.Equal(0.99f, ((Image)GameObject.Find("timeBar").components[0]).fillAmount, 4);
		Assert.False(Active("gameOverDg"));
		// wait 99 is 4950 more frames, reaching 1.02 + 99 = 100.02 s after the click.
		Play("wait 99");
		Assert.Equal("0", Text("timerText"));
		Assert.True(Active("gameOverDg"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void CrashSlowsDownThenShowsTheAdAndGameOver() {
		Play("click LoadSelectedLevel 1; wait 0.02; enter restricted; wait 9.98");
		// wait counts frames of 0.02 s whatever timeScale is, while deltaTime and the Invoke clock
		// grow by 0.02 × timeScale a frame; at 0.25 that is 0.005 s, so the 499 frames of wait
		// 9.98 would move them only 2.495 s if the scale held all along.
		Assert.Equal(0.25f, Time.timeScale);
		Assert.True(Active("followCam"));
		Play("wait 0.04");
		Assert.Equal(1, Time.timeScale);
		Play("wait 3.42");
		Assert.Equal(1, Printed("AdsManager: static interstitial (Unity first) shown"));
		Assert.False(Active("gameOverDg"));
		Play("wait 0.1");
		Assert.True(Active("gameOverDg"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void EscapeAndPauseButtonPauseAndResume() {
		// A key command spends two frames, pressed in the first and released in the second.
		Play("click LoadSelectedLevel 1; wait 0.02; key Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Active("pauseDg") && !Active("controllerDg"));
		Assert.Equal(1, Printed("AdsManager: static interstitial shown"));
		Play("key Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.True(!Active("pauseDg") && Active("controllerDg"));

		Play("click pauseButton");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Active("pauseDg") && !Active("controllerDg"));
		Play("click resumeButton");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("pauseDg"));
	}

	[Fact]
	public void DriveButtonsSteerAndSetTheirFlags() {
		Play("click LoadSelectedLevel 1; wait 0.02; click leftSteerBtnDown; wait 0.1");
		// Compared to 3 decimal places; the five frames of wait 0.1 are expected to bring the
		// steer halfway to -1.
		Assert.Equal(-0.5f, VehicleStandardInput.steerInput, 3);
		Play("wait 0.2");
		Assert.Equal(-1, VehicleStandardInput.steerInput);
		Play("click leftSteerBtnUp");
		Assert.Equal(0, VehicleStandardInput.steerInput);
		Play("click rightSteerDown; wait 0.1");
		Assert.Equal(0.5f, VehicleStandardInput.steerInput, 3);
		Play("click rightSteerBtnUp");
		Assert.Equal(0, VehicleStandardInput.steerInput);

		Play("click raceBtnDown; click brakeBtnDown; click reverseBtnDown");
		Assert.True(myPlayController.isRaceBtn && myPlayController.isBrakeBtn && myPlayController.isReverseBtn);
		Play("click raceBtnUp; click brakeBtnUp; click reverseBtnUp");
		Assert.False(myPlayController.isRaceBtn || myPlayController.isBrakeBtn || myPlayController.isReverseBtn);

		// A steer button still held when the level restarts gets no release in the new scene.
		Play("click rightSteerDown; wait 0.1; click pauseButton; click restartButton; wait 0.1");
		Assert.False(myPlayController.isRightBtn);
		Assert.Equal(0, VehicleStandardInput.steerInput);
	}

	[Fact]
	public void CameraCyclesViewsTwoThreeOneAndBack() {
		Play("click LoadSelectedLevel 1; wait 0.02; key T");
		// Build adds Camera and then SmoothLookAt to Main Camera, so index 1 is the same
		// SmoothLookAt that Place gave the race scripts.
		SmoothLookAt smooth = (SmoothLookAt)Camera.main.gameObject.components[1];
		Assert.Equal(new Vector3(-26.7f, 30.0f, -6.9f), Camera.main.transform.position);
		Play("click cameraButton");
		Assert.Equal(new Vector3(-26.7f, 10.0f, -6.9f), Camera.main.transform.position);
		Assert.True(smooth.enabled);
		Play("click cameraButton");
		Assert.Equal(new Vector3(-26.7f, 52.2f, -22.1f), Camera.main.transform.position);
		Assert.Equal(65.0f, Camera.main.transform.rotation.eulerAngles.x);
		Assert.False(smooth.enabled);
		Play("key T");
		Assert.Equal(new Vector3(-26.7f, 30.0f, -6.9f), Camera.main.transform.position);
		Assert.True(smooth.enabled);
	}

	[Fact]
	public void AfterTheRaceHomeRestartAndNextLevel() {
		Play(completeLevel1 + "; click restartButton; wait 0.02");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("0 / 1", Text("lap"));
		Assert.False(Active("levelCompleteDg"));
		Play("click homeButton; wait 0.02");
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(Active("lockButton2"));

		StartWith("levelComplete", 15);
		Play("click LoadSelectedLevel 15; wait 0.02; click nextButtonMethod; wait 1.02");
		Assert.Equal(16, menuController.selectedLevel);
		Assert.Equal("0 / 1", Text("lap"));
		Assert.Equal("59", Text("timerText"));
	}

	[Fact]
	public void WarningClickRestoresTimeAndHidesTheWarning() {
		Play("click LoadSelectedLevel 1; wait 0.02; click pauseButton; click warningImageClick");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("warning"));
	}

	[Fact]
	public void RotationTurnsSpeedDegreesASecondAndOppositeFlagsCancel() {
		Play("wait 1");
		Transform turned = GameObject.Find("rotation").transform;
		Assert.Equal(10, turned.rotation.eulerAngles.y, 3);
		rotation script = (rotation)GameObject.Find("rotation").components[0];
		// The script's fields are public, so both flags are set straight on it; the next second is
		// expected to add only the same 10 degrees about y.
		script.left = script.right = true;
		Play("wait 1");
		Assert.Equal(0, turned.rotation.eulerAngles.x, 3);
		Assert.Equal(20, turned.rotation.eulerAngles.y, 3);
	}

	[Fact]
	public void BackKeyShowsTheLoadedAdThenQuits() {
		Play("key Escape");
		// StartAppWrapper shows an ad only while one is loaded and then drops it; the first Escape
		// is expected to use it without quitting.
		Assert.Equal(1, Printed("StartApp: ad shown on back from StartAppBackPlugin"));
		Assert.False(Engine.quit);
		// Once Engine.quit is set, Run reads no more lines, so any later Play in this test would
		// do nothing.
		Play("key Escape");
		Assert.Equal(1, Printed("Application.Quit"));
		Assert.True(Engine.quit);
	}

	[Theory]
	[InlineData(1, "0 / 1", "99", 22.7029f)]
	[InlineData(15, "0 / 15", "179", 3.208f)]
	[InlineData(16, "0 / 1", "59", 16.01f)]
	[InlineData(30, "0 / 15", "99", 7.01f)]
	public void LevelTableAtTheEndsOfTheCarAndBikeRanges(int level, string laps, string timer, float triggerHeight) {
		// Bike progress 30 and car progress 15 unlock both ranges, so every level in the theory
		// can be started.
		PlayerPrefs.SetInt("levelCompleteBike", 30);
		StartWith("levelComplete", 15);
		Play("click LoadSelectedLevel " + level + "; wait 1.02");
		Assert.Equal(laps, Text("lap"));
		Assert.Equal(timer, Text("timerText"));
		Assert.Equal(triggerHeight, GameObject.Find("targetCounter").transform.localScale.y);
	}

	[Fact]
	public void ProgressStartsFromSixteenForBikesAndOnlyMovesForward() {
		Play("click saveSelectedBikeMode; click LoadSelectedLevel 16; wait 0.02; enter targetCounter; enter targetCounter; wait 0.02");
		Assert.Equal(17, PlayerPrefs.GetInt("levelCompleteBike"));
		Assert.Equal(0, PlayerPrefs.GetInt("levelComplete"));

		// The mode is set back to car mode so this completion counts for cars; finishing level 1
		// with progress 5 must leave 5.
		PlayerPrefs.SetString("mode", "carMode");
		StartWith("levelComplete", 5);
		Play(completeLevel1);
		Assert.True(Active("levelCompleteDg"));
		Assert.Equal(5, PlayerPrefs.GetInt("levelComplete"));
	}

	[Fact]
	public void EscapeStepsBackOneDialogAtATime() {
		Play("click playButton; click carModeButton; key Escape");
		Assert.True(Active("ModeSelectionDg") && !Active("levelSelectionDg_car"));
		Play("key Escape");
		Assert.True(Active("mainButtons") && !Active("ModeSelectionDg"));

		Program.Start();
		Play("click helpButton; key Escape");
		Assert.True(Active("mainButtons") && !Active("helpDg") && !Active("quitDg"));

		Program.Start();
		Play("key Escape");
		Assert.True(Active("quitDg") && !Active("mainButtons"));
		Play("key Escape");
		Assert.True(!Active("quitDg") && Active("mainButtons"));
	}

	[Fact]
	public void NoPauseAfterLevelCompleteOrGameOver() {
		Play(completeLevel1 + "; key Escape; click pauseButton");
		Assert.False(Active("pauseDg"));

		Program.Start();
		// wait 100.1 runs past the 100.02 s that the countdown test needed for game over, so
		// Escape and the pause button come after it.
		Play("click LoadSelectedLevel 1; wait 100.1; key Escape; click pauseButton");
		Assert.True(Active("gameOverDg"));
		Assert.False(Active("pauseDg"));
		Assert.Equal(0, Time.timeScale);
	}
}
