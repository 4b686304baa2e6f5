/*
 * Settings UI that shows the GameManager's stored sound effect and music volumes on two sliders,
 * passes slider changes back to GameManager, and shows either the sign-in or the sign-out object
 * depending on authentication. Start fills the sliders once. While enabled, the panel listens to
 * GameManager.OnGameServiceChanged and refreshes the buttons on each event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

//=====================================================================================
// SettingsPanel
//=====================================================================================
public class SettingsPanel : MonoBehaviour {
	public AudioMixer 		mainAudioMixer;
	public Slider 			sliderAudio;
	public Slider			sliderMusic;
	public GameObject 		goGPSignIn;
	public GameObject		goGPSignOut;

	// Use this for initialization
	void Start () {
		SetSliders();
		CheckGameServicesButtons();
	}

	void OnEnable() {
		GameManager.OnGameServiceChanged += GameManager_OnGameServiceChanged ;
		CheckGameServicesButtons();
	}

	void GameManager_OnGameServiceChanged () {
		CheckGameServicesButtons();
	}

	void OnDisable() {
		GameManager.OnGameServiceChanged -= GameManager_OnGameServiceChanged ;
	}

	public void OnSliderAudioChanged () {
		GameManager._instance.SetSFXVolume(sliderAudio.value);
	}

	public void OnSliderMusicChanged() {
		GameManager._instance.SetMusicVolume(sliderMusic.value);
	}

	private void SetSliders () {
		float	value = GameManager._instance._sfxVolume;
		// Values outside -80 to 0 fall back to -20, so a stored 5 or -90 shows as -20, and -80 and
		// 0 themselves are kept.
		if ((value < -80) || (value > 0.0)) {
			value = -20f;
		}
		sliderAudio.value = value;

		value = GameManager._instance._musicVolume;
		if ((value < -80) || (value > 0.0)) {
			value = -20f;
		}
		sliderMusic.value = value;
	}

	void CheckGameServicesButtons() {
		bool	bAuth = GameManager._instance.IsAuthenticated();

		goGPSignOut.SetActive(bAuth);
		goGPSignIn.SetActive(!bAuth);
	}
}
