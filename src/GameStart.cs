/*
 * Runs the main menu: at Start it finds the SampleAd object, hides the four menu buttons and
 * brings them back one at a time, resets timeScale and matches the volume icon to the current
 * listener volume. Each button handler plays a touch sound first. Leaving goes from the rate
 * prompt to the exit prompt and then to quitting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameStart : MonoBehaviour 
{

    public GameObject RateWind;
    public GameObject ExitWind;

    public AudioClip Sound_Touch;

    public GameObject VolumeButton;
    public Sprite VolumeOff;
    public Sprite VolumeOnB;

    bool VolumeTrig;

    public Button rate;
    public Button vol;
    public Button mor;
    public Button exit;
     public Camera cam;

    /// <summary>
    /// Looked up at Start and used by PlayLevel, which needs a SampleAd in the scene.
    /// </summary>
    public SampleAd AdsObj;
    

     void Start()
     {
         AdsObj = FindObjectOfType(typeof(SampleAd)) as SampleAd;

         mor.gameObject.SetActive(false);
         vol.gameObject.SetActive(false);
         rate.gameObject.SetActive(false);
         exit.gameObject.SetActive(false);
        StartCoroutine(ButtonDelay_Cor());
        // timeScale survives scene loads, and an in-game pause leaves it at 0.0001, so the menu
        // restores normal time here.
        Time.timeScale = 1.0f;
		// Any nonzero volume counts as sound on.
		VolumeTrig = AudioListener.volume > 0;
		VolumeButton.GetComponent<Image>().sprite = VolumeTrig ? VolumeOnB : VolumeOff;
		ExitWind.SetActive(false);
    } 

    public void PlaySound()
    {
        AudioSource.PlayClipAtPoint(Sound_Touch, transform.position);
    }
    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so a held key opens the prompt
        // once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }
    }
    public void PlayLevel()
    {
        AdsObj.appLovinAd();
        PlaySound();
        SceneManager.LoadScene("LevelSelection");
    }
    public void Rate()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.veldalix.newyork.train");
    }
    public void More()
    {
        PlaySound();
        
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Rival+Obtevel+-+Hunting+and+Parking+Games");
    }
    /// <summary>
    /// Escape and the exit button open the rate prompt first; the exit prompt only appears through
    /// RateLater.
    /// </summary>
    public void Exit()
    {
        PlaySound();
       RateWind.SetActive(true);
    }
    public void RateLater()
    {
        PlaySound();
        RateWind.SetActive(false);
        ExitWind.SetActive(true);
    }
    /// <summary>
    /// Closes the rate prompt without opening the exit prompt, so the app keeps running.
    /// </summary>
    public void RateNow()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.veldalix.newyork.train");
        RateWind.SetActive(false);
    }
    public void ExitNow()
    {
        PlaySound();
        Application.Quit();
    }
    public void ExitLater()
    {
        PlaySound();
        ExitWind.SetActive(false);
    }
    /// <summary>
    /// VolumeTrig starts from the current volume, so the first press mutes unless sound is already
    /// off. AudioListener.volume applies to every AudioSource and persists across scenes.
    /// </summary>
    public void Volume_Button()
    {
        PlaySound();

        VolumeTrig = !VolumeTrig;
        if (VolumeTrig)
        {
            AudioListener.volume = 1;
            VolumeButton.GetComponent<Image>().sprite = VolumeOnB;

        }
        else
        {
            AudioListener.volume = 0;
            VolumeButton.GetComponent<Image>().sprite = VolumeOff;

        }
    }


    /// <summary>
    /// Shows volume at once, rate at 0.5 s, more at 1.0 s and exit at 1.5 s.
    /// </summary>
    IEnumerator ButtonDelay_Cor()
    {
        

        vol.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        rate.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        mor.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        exit.gameObject.SetActive(true);
    }
	 IEnumerator CamWait_Cor()
    {
        yield return new WaitForSeconds(20);
       
    }
}
