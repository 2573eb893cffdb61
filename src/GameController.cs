/*
 * Runs one level: at Start it reads the level number and total score from PlayerPrefs, places the
 * extra train at the level's spawn point and starts a countdown taken from mytime. Update ticks
 * the timer through convertToHHMMSS. It fails the level when the time drops below zero and starts
 * the win sequence once any TrainController sets levelup. Level numbers start at 1, so every
 * per-level array is read with indexLevel - 1. TrainController reads and switches the public
 * passenger, station and drop-off objects directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class GameController : MonoBehaviour
{
    /// <summary>
    /// Passenger groups, one per stop, indexed by TrainController's counter; that class turns them
    /// on one at a time as stations are served or missed.
    /// </summary>
    public GameObject[] _passangers;
    public GameObject _dropPassengers;
    
	public GameObject[] _trains;
	public GameObject[] _trainPos;
    public GameObject[] _stations;
	
    private TrainController[] _train;
	private DropPassanger[] _droper;
    private Passengers[] _passengers;

	/// <summary>
	/// Stop count per level; when TrainController's counter reaches this value the stations become
	/// end stations.
	/// </summary>
	public int[] _p_eachLevel;
	
    
    // ====== Ui stuffs =======
	public GameObject exteraTrain; 
	public GameObject explosion;
    public Text stationLeft;
    public Text LimitBroken;
    
    /// <summary>
    /// One hint text per level; only the current one is enabled, and Start empties it so Wait_Hint
    /// can retype it.
    /// </summary>
    public Text[] AlignText;
	 string Message;
    /// <summary>
    /// Level number from PlayerPrefs, starting at 1; a stored 0 would make every indexLevel - 1
    /// lookup in Start throw.
    /// </summary>
    [HideInInspector]
    public int indexLevel;
    
    public int cruntLevel;
    public int playerindex;
	/// <summary>
	/// Countdown seconds per level, copied into interval at Start; e.g. mytime = {90, 120} gives
	/// level 2 a 120-second limit.
	/// </summary>
	public int[] mytime;
    public Text timeText;
    /// <summary>
    /// Seconds left; only convertToHHMMSS lowers it, so the clock runs only while Update refreshes
    /// the timer text.
    /// </summary>
    [HideInInspector]
    public float interval;
    [HideInInspector]
    public float sec;
    public int lavelScore;
    public int totalScore;
	public Text scoreMenu;
    public Text lavelUpScore;
    public Text levelFailScore;
    public GameObject HintWindow;
    public GameObject TimeHint;
    public Canvas LevelUpCanvas;
    public Canvas LevelFailCanvas;
    public Button pause_Btn;
    public Image star1;
    public Image star2;
    public Image star3;
    /// <summary>
    /// Taken off the saved total when a train left a station before its boarding bar was full.
    /// </summary>
    private int penaltyScore=120;
    private bool levelup;
    private bool levelFail;
    public GameObject Rcc;
    


    private AudioSource audioSource; 
    public AudioClip levelUpMusic;
    public AudioClip levelFailMusic;

    void Awake()
    {
        playerindex = PlayerPrefs.GetInt("PlayerIndex");
    }
    void Start()
    {
        indexLevel = PlayerPrefs.GetInt("LevelNumber");
    
       for (int i = 0; i < _trains.Length; i++)
        {
            _trains[i].SetActive(false);
        }
		exteraTrain.transform.position=_trainPos[indexLevel-1].transform.position;
        exteraTrain.transform.rotation = _trainPos[indexLevel - 1].transform.rotation;

        _train = FindObjectsOfType(typeof(TrainController)) as TrainController[];
		_droper = FindObjectsOfType(typeof(DropPassanger)) as DropPassanger[];
        _passengers = FindObjectsOfType(typeof(Passengers)) as Passengers[];
         
         explosion.SetActive(false);
         audioSource = GetComponent<AudioSource>();
        
         StartCoroutine(CamFar_Cor());

         for (int i = 0; i < AlignText.Length; i++)
         {
             AlignText[i].enabled = false;
         }

         _dropPassengers.SetActive(false);
         interval = mytime[indexLevel - 1];
         
         LevelUpCanvas.gameObject.SetActive(false);

         LevelFailCanvas.gameObject.SetActive(false);
         HintWindow.SetActive(true);
         AlignText[indexLevel - 1].enabled = true;
         // The hint is stored and the text cleared before Wait_Hint starts, so the hint appears to
         // be typed in.
         Message = AlignText[indexLevel - 1].text;
         AlignText[indexLevel - 1].text = string.Empty;
         StartCoroutine(Wait_Hint());
         StartCoroutine(Wait_Hint_Remove());
         StartCoroutine(Wait_TimeHint_Remove());
         totalScore = PlayerPrefs.GetInt("TotalScore");
         scoreMenu.text = totalScore.ToString();
         lavelScore = 1200;

         TimeHint.SetActive(false);
         
         star1.gameObject.SetActive(false);
         star2.gameObject.SetActive(false);
         star3.gameObject.SetActive(false);
    }
   
    void Update()
    {
		// interval is clamped to 0 here, so the fail sequence starts once; after that neither
		// branch runs and level-up is no longer polled.
		if (interval < 0.0f)
        {
            interval = 0.0f;
            Controlls(false);
            LevelFail(true);
        }
		if (interval > 0.0f)
        {
            if (!levelup && !levelFail)
            {
                // The decrement happens inside this call, so the countdown freezes once the level
                // is won or failed.
                timeText.text = convertToHHMMSS(interval);
            }

            foreach (var _Train in _train)
            {
                // LevelUpCor sets levelup first, so it starts only once even though trains
                // are polled every frame.
                if (_Train.levelup && !levelup)
                {
                    StartCoroutine(LevelUpCor(5));
                }
            }
            
        }
        
    }
	
    
	
	/// <summary>
	/// Ticks interval down by this frame's deltaTime and formats the value passed in, which is the
	/// time before this tick. Hours appear only when nonzero, and the uint casts drop fractions:
	/// 125.7 gives "02:05" and 3725 gives "01:02:05".
	/// </summary>
	public string convertToHHMMSS(float seconds)
    {
        interval -= Time.deltaTime;
       
        sec = Mathf.FloorToInt(interval);


        float secondsOfMinute = seconds % 60;
        float minutes = Mathf.Floor(seconds % 3600 / 60);
        float hours = Mathf.Floor(seconds / 3600);


        string hoursText = (hours != 0) ? doubleDigitFormat((uint)hours) + ":" : string.Empty;
        string minutesText = (minutes > 0) ? doubleDigitFormat((uint)minutes) : "00";
        string secondsText = (secondsOfMinute > 0) ? ":" + doubleDigitFormat((uint)secondsOfMinute) : ":00";

        return hoursText + minutesText + secondsText;
    } 
    private string doubleDigitFormat(uint value)
    {
        if (value > 9)
            return value.ToString();

        return "0" + value.ToString();
    }
    /// <summary>
    /// Win sequence. The saved total is total + 1200 + 230, minus penaltyScore (120) if a station
    /// was left early. For example, 500 is saved as 1930, or 1810 with the penalty. With several
    /// trains, the last one in the loop decides the saved value.
    /// </summary>
    public IEnumerator LevelUpCor(float _time)
    {
        // Set before the first yield so Update's per-frame poll cannot start a second sequence.
        levelup = true;
        Controlls(false);
        audioSource.PlayOneShot(levelUpMusic);
        yield return new WaitForSeconds(_time);
        LevelUpCanvas.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // The shown score leaves out the 230 bonus and the penalty that are saved below.
        lavelUpScore.text = (totalScore+lavelScore).ToString();

        foreach (var _Train in _train)
        {
            if (_Train.stationLeft)
            {
                PlayerPrefs.SetInt("TotalScore", totalScore + lavelScore + 230 - penaltyScore);

                LimitBroken.text = "- " + penaltyScore;
                stationLeft.text = "- " + penaltyScore;
            }
            else
            {
                PlayerPrefs.SetInt("TotalScore", totalScore + lavelScore + 230);
                LimitBroken.text = "0";
                stationLeft.text = "0";
            }
        }
        yield return new WaitForSeconds(2);
    }
    /// <summary>
    /// Shows the explosion after 1 s. One second later it sets levelFail, hides the pause button
    /// and train controls, and plays the fail clip. After another second it shows the canvas if
    /// level is true, with the total and no reward added.
    /// </summary>
    IEnumerator LevelFailCor(bool level)
    {
        yield return new WaitForSeconds(1);
         explosion.SetActive(true);
        yield return new WaitForSeconds(1);
        levelFail = true;
        pause_Btn.gameObject.SetActive(false);
        foreach (var _Train in _train)
        {
            _Train.controlls_inActive(false);
        }
        audioSource.PlayOneShot(levelFailMusic);
        yield return new WaitForSeconds(1);
        LevelFailCanvas.gameObject.SetActive(level);
        levelFailScore.text = totalScore.ToString();
        yield return new WaitForSeconds(1.5f);
    }
    /// <summary>
    /// Adds one character per pass; yield 0 waits a frame and the tiny WaitForSeconds at least one
    /// more, so typing speed follows the frame rate.
    /// </summary>
    IEnumerator Wait_Hint()
    {
        foreach (char letter in Message)
        {
            AlignText[indexLevel - 1].text += letter;
            yield return 0;
            yield return new WaitForSeconds(0.001f);
        }
    }
    IEnumerator Wait_Hint_Remove()
    {
        yield return new WaitForSeconds(7);
        HintWindow.SetActive(false);
    }
    /// <summary>
    /// Slows scaled time almost to a stop instead of 0, which also stalls the countdown and every
    /// WaitForSeconds coroutine.
    /// </summary>
    public void Pause()
    {
        HintWindow.SetActive(false);
        Time.timeScale = 0.0001f;
    }
    IEnumerator Wait_TimeHint_Remove()
    {
        yield return new WaitForSeconds(50);
        TimeHint.SetActive(true);
        yield return new WaitForSeconds(3);
        TimeHint.SetActive(false);
    }
    IEnumerator CamFar_Cor()
    {
		yield return new WaitForSeconds(30);
    }
    public void LevelFail(bool level)
    {
        StartCoroutine(LevelFailCor(level));
    }
	public void Controlls(bool Controlls_status)
    {
        pause_Btn.gameObject.SetActive(Controlls_status);
    }

}
