/*
 * Loads an ad when the component starts; releasing Escape quits the app unless the ad wrapper's
 * back handler returns true.
 */
using UnityEngine;

public class StartAppBackPlugin : MonoBehaviour {
    void Start () {
        StartApp.StartAppWrapper.loadAd();
    }

    void Update () {
        if (Input.GetKeyUp(KeyCode.Escape))
            if (!StartApp.StartAppWrapper.onBackPressed(gameObject.name))
                exit();
    }

    private void exit() {
        Application.Quit();
    }
}
