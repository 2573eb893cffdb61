/*
 * Handles the in-level buttons for pause, resume, restart, level selection, main menu and closing
 * hints. At Start it finds SampleAd, requests an interstitial ad right away and caches the
 * GameController so Pause can hide that controller's hint windows. Pausing works through
 * Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GuiControl : MonoBehaviour {

    public AudioClip btn_Sound;
    public GameObject pausWindow;
    public GameObject hintWindow;
    public GameObject TimeHint;
    
	private GameController _controller;
    public SampleAd AdsObj;


    void Start ()
    {
        AdsObj = FindObjectOfType(typeof(SampleAd)) as SampleAd;
        AdsObj.chartboostAdsInter();

        _controller = FindObjectOfType(typeof(GameController)) as GameController;
	}
	
	// Update is called once per frame
	void Update ()
    {
  
    }
    public void MainMenu()
    {
        PlaySound();
        SceneManager.LoadScene("Main Menu");
    }
    /// <summary>
    /// timeScale is reset because a pause leaves it at 0.0001 and the value persists through the
    /// reload.
    /// </summary>
    public void Restart()
    {
        AdsObj.unityAdsWithAdmob();
        PlaySound();
        Application.LoadLevel(Application.loadedLevel);
        Time.timeScale = 1;
    }
    public void HomeButton()
    {
        PlaySound();
        SceneManager.LoadScene("Main Menu");
    }
    public void Rate()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.veldalix.newyork.train");
    }
    public void PlaySound()
    {
        AudioSource.PlayClipAtPoint(btn_Sound, transform.position);
    }

    /// <summary>
    /// Reports completion to LevelManger with the value 3 before loading level selection.
    /// </summary>
    public void lavelSlection()
    {
        LevelManger.ins.LevelCompleted(3);
        SceneManager.LoadScene("LevelSelection");
        AdsObj.unityAdsWithAdmob();
        Time.timeScale = 1;
    }
    /// <summary>
    /// The pause window opens at once, but PauseWindow_Cor slows time only after its zero-second
    /// wait, on a later frame.
    /// </summary>
    public void Pause()
    {
        PlaySound();
        _controller.HintWindow.SetActive(false);
        _controller.TimeHint.SetActive(false);
        StartCoroutine(PauseWindow_Cor());
    }
    public void Resume()
    {
        Time.timeScale = 1;
        PlaySound();
        pausWindow.SetActive(false);
    }
    public void HintWindow_remove()
    {
        PlaySound();
        hintWindow.SetActive(false);
    }
    public void TimeHintWindow_remove()
    {
        PlaySound();
        TimeHint.SetActive(false);
    }
    IEnumerator PauseWindow_Cor()
    {
        pausWindow.SetActive(true);
        yield return new WaitForSeconds(0);
        Time.timeScale = 0.0001f;
    }
}
