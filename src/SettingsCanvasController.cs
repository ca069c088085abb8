/*
 * Applies and saves comfort mode and music and effects volume. Because Awake and OnEnable run
 * before Start, the saved settings reach the mixer and titles at scene load, and then Start hides
 * the canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsCanvasController : MonoBehaviour {
    public static SettingsCanvasController settingsCanvasController;
    public Text casualTitle, intenseTitle;
    public Font bold, black;
    public AudioMixer masterMixer;
    public Slider musicSlider, sfxSlider;

    protected virtual void Awake() {
        settingsCanvasController = this;
    }

    void Start() {
        gameObject.SetActive(false);
    }
    
    protected virtual void OnEnable() {
        SetComfort();
        // Slider is set before applying so the on-screen value matches the saved volume.
        musicSlider.value = GameManager.gameManager.musicVolume;
        SetMusicVolume(GameManager.gameManager.musicVolume);
        sfxSlider.value = GameManager.gameManager.sfxVolume;
        SetSFXVolume(GameManager.gameManager.sfxVolume);
    }

    /// <summary>
    /// Only restyles from the saved flag; SetComfort(bool) is the overload that changes it.
    /// </summary>
    public void SetComfort() {
        if (GameManager.gameManager.isCasual) {
            casualTitle.color = Color.red; 
            casualTitle.font = black; 
            intenseTitle.color = Color.white; 
            intenseTitle.font = bold; 
        }  else {
            casualTitle.color = Color.white;
            casualTitle.font = bold;
            intenseTitle.color = Color.red;
            intenseTitle.font = black;
        }
        GameManager.gameManager.Save();
    }

    public void SetComfort(bool isCasual) {
        if (isCasual) {
            GameManager.gameManager.isCasual = true;
        } else {
            GameManager.gameManager.isCasual = false;
        }
        SetComfort();
    }

    public void SetMusicVolume(float musicVol) {
        // The value goes to the exposed mixer parameter unconverted, so the slider range must be
        // in that parameter's units.
        masterMixer.SetFloat("MusicVolume", musicVol);
        GameManager.gameManager.musicVolume = musicVol;
        // Every call saves, including the ones made from OnEnable.
        GameManager.gameManager.Save();
    }

    public void SetSFXVolume(float sfxVol) {
        masterMixer.SetFloat("SFXVolume", sfxVol);
        GameManager.gameManager.sfxVolume = sfxVol;
        GameManager.gameManager.Save();
    }
}
