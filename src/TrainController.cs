/*
 * Drives the player's train through the ZenFulcrum track components. While canControll is set,
 * each frame turns the acceleration and brake slider values into target speeds on every Track,
 * caps the acceleration target at maxSpeed and updates the speed readout. Every frame it also
 * shows the turn button while any cart sits on a junction listed in _CruntTrack. Staying in a
 * "Station" trigger fills the boarding bar. Leaving early counts as a missed stop, and leaving
 * with a full bar advances counter to GameController's next passenger group. Once counter reaches
 * the level's stop count, every station is retagged "eStation", where the train is frozen and
 * levelup is set for GameController to poll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenFulcrum.Track;
using UnityEngine.UI;

public class TrainController : MonoBehaviour
{

    [Header("Settings :")]
    [Space]
    public bool canControll = true;
    public Slider acceleration_slider;
    public Slider brack_slider;
    public Button turn;
    public GameObject p_barBas;
    public Image p_bar;
    public Image acc_img;
    public Image acc_baseImg;
    public Image brak_img;
    public Image brak_baseImg;
    public Image speed_Warning;
    public Image stationMis_warnig;

    public Text speed;
    public Track[] _track;
    /// <summary>
    /// _CruntTrack and _NextTracks are parallel: when a cart is on _CruntTrack[i], Check_NextTrack
    /// switches to _NextTracks[i].
    /// </summary>
    public Track[] _CruntTrack;

    public Track[] _NextTracks;
    public TrackCart[] _train;
    public GameObject train_Box;


    [Header("Train Speed :")]
    [Space]
    public float maxSpeed = 40.0f;
    public float AccelerationSpeed;
    public float BrakeSpeed;
    public float curruntSpeed;
    /// <summary>
    /// Grows by 0.01 every frame while the throttle is above 0.4 and resets to 0 otherwise, so a
    /// held throttle keeps raising the target until the maxSpeed cap.
    /// </summary>
    private float accelerationBonus;
    /// <summary>
    /// Extra brake target speed; Brake_cor drops it to 0 two seconds after the brake slider reaches
    /// zero.
    /// </summary>
    private float brakeOffset = 2.0f;

    public float failCheck;
    public float timeCheck;

    [Header("Camera :")]
    [Space]
    public Camera mainCam;
    public Camera frontCam;

    /// <summary>
    /// Index into GameController._passangers of the current group; rises by one for each served
    /// station.
    /// </summary>
    public int counter;
    public int indexLevel;
    bool notMatch;
    public bool trainStoped;
    public bool levelup;
    public bool levelfail;
    public bool stationLeft;
    bool no = false;
    private GameController _controller;
    public Passengers[] _passenger;
    private LastPassenger[] lastPassengers;
    bool yes = true;

    private string s_station = "Station";
    private string e_station = "eStation";
    private string fall_Out = "Fall";
    private string warning = "Warning";

    private AudioSource audioSource;
    public AudioClip trinTurn_music;
    public AudioClip warning_music;
    public Transform m_TrainSound;

    void Start()
    {

        _track = FindObjectsOfType(typeof(Track)) as Track[];
        _train = FindObjectsOfType(typeof(TrackCart)) as TrackCart[];
        _controller = FindObjectOfType(typeof(GameController)) as GameController;

        indexLevel = PlayerPrefs.GetInt("LevelNumber");

        speed_Warning.gameObject.SetActive(no);
        stationMis_warnig.gameObject.SetActive(no);
        audioSource = GetComponent<AudioSource>();
        m_TrainSound.GetComponent<AudioSource>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Found again every frame so StopAtSttion_Successfull reaches passengers activated after
        // Start.
        _passenger = FindObjectsOfType(typeof(Passengers)) as Passengers[];
        lastPassengers = FindObjectsOfType(typeof(LastPassenger)) as LastPassenger[];

        acc_img.fillAmount = acceleration_slider.value;
        brak_img.fillAmount = brack_slider.value;

        // canControll is cleared at an end station or on a fall and set again when boarding
        // finishes.
        if (canControll)
        {
            // E.g. throttle 0.8 with AccelerationSpeed 20 gives a target of 16.01 on the first
            // frame and 17.0 after 100 frames.
            if (acceleration_slider.value <= 0.4f)
            {
                accelerationBonus = 0;
            }
            else
            {
                accelerationBonus += .01f;
            }
            foreach (var _Track in _track)
            {
               
               _Track.acceleration.targetSpeed = acceleration_slider.value * AccelerationSpeed + accelerationBonus;
               _Track.brakes.targetSpeed = brack_slider.value * BrakeSpeed + brakeOffset;
               // Read before the cap below, so curruntSpeed can exceed maxSpeed.
               curruntSpeed = _Track.acceleration.targetSpeed;
               
               if (acceleration_slider.value > .3)
               {
                   m_TrainSound.GetComponent<AudioSource>().enabled = true;
               }
               // The readout shows three times the target speed, capped at 2.5 × maxSpeed, and
               // only while the brake slider is above 0.1; e.g. a target of 12 reads "36 kmp", and
               // with maxSpeed 40 anything from 100 up reads "100 kmp".
               if (brack_slider.value > .1)
               {
                  speed.text=(Mathf.FloorToInt(curruntSpeed*3) + " kmp");
                   if ((curruntSpeed*3) >= (maxSpeed*2.5f))
                   {
                       speed.text = (Mathf.FloorToInt(maxSpeed * 2.5f) + " kmp");
                   }
               }
               else
               {
                   speed.text = ( 0 +" kmp");
               }
               if (curruntSpeed > maxSpeed)
               {
                   _Track.acceleration.targetSpeed = maxSpeed;
               }
               else if (brack_slider.value == 0)
               {
                   // Each frame with the brake at zero and the speed under the cap starts another
                   // Brake_cor; brakeOffset becomes 0 after two seconds and nothing in this class
                   // raises it again.
                   StartCoroutine(Brake_cor(2.0f));
               }
                
            }
        }
      
            // Runs even without control; the button is shown only here and hidden by
            // WaitForTurnBtn_cor or controlls_inActive.
            for (int i = 0; i < _CruntTrack.Length; i++)
            {
                foreach (var _Train in _train)
                {
                    if (_Train._currentTrack == _CruntTrack[i])
                    {
                        turn.gameObject.SetActive(true);
                    }
                    else
                    {
                        notMatch = true;
                    }

                }
            }
        

    }

    public void OnBrakeSliderDrag()
    {
    }
    /// <summary>
    /// For each junction a cart is on, points _nextTrack of every scene Track with the same name at
    /// the matching _NextTracks entry. It hides the turn button two seconds later.
    /// </summary>
    public void Check_NextTrack()
    {
         
        audioSource.PlayOneShot(trinTurn_music);
        for (int i = 0; i < _CruntTrack.Length; i++)
        {
            foreach (var _Train in _train)
            {
                if (_Train._currentTrack == _CruntTrack[i])
                {

                    for (int j = 0; j < _track.Length; j++)
                    {
                        if (_track[j].name == _CruntTrack[i].name)
                        {
                            _track[j]._nextTrack = _NextTracks[i];
                            StartCoroutine(WaitForTurnBtn_cor(2.0f));
                        }

                    }

                }
            }
        }
    }
    
    void OnTriggerEnter (Collider trig)
    {
		 // A Fall trigger fails the level once if any Track's _nextTrack is null.
		 for (int i = 0; i < _track.Length; i++)
            {
                if (trig.gameObject.tag == fall_Out && _track[i]._nextTrack==null)
                
            {
                m_TrainSound.GetComponent<AudioSource>().enabled = false;
				turn.gameObject.SetActive(no);
				canControll = no;
                speed.text=(0 +" kmp");
                Controlls_Active(no);
				_controller.LevelFail(yes);
				break;
            }
        
    }
        // Each entry replays the warning sound and shows the speed warning for two seconds.
        if (trig.gameObject.tag == warning)
        {
            StartCoroutine(SpeedWarning_cor(2.0f));
        }
    }
    /// <summary>
    /// Returns the next sibling of the trigger's transform, or null without a parent or for the
    /// last child; e.g. index 2 of 3 children returns null.
    /// </summary>
    private Transform NextChild(Collider trig)
    {
    	int nIndex = trig.transform.GetSiblingIndex();

		if(trig.transform.parent == null)
			return null;
	
		if(trig.transform.parent.childCount <= nIndex+1)
			return null;
		
		return trig.transform.parent.GetChild(nIndex+1);

    }
    IEnumerator WaitForTurnBtn_cor(float _time)
    {
        yield return new WaitForSeconds(_time);
        turn.gameObject.SetActive(false);
        levelfail = false;
    }
    /// <summary>
    /// Runs on every physics step inside a trigger. A "Station" keeps filling the bar until
    /// trainStoped is set. An "eStation" zeroes every track's target speeds, freezes the rigidbody,
    /// fills the bar, sets levelup and starts another DropPassengers_cor on each step.
    /// </summary>
    void OnTriggerStay(Collider trig)
    {
        if (trig.gameObject.tag == s_station && !trainStoped)
        {
            StopAtSttion_Successfull(yes);
        }
        if (trig.gameObject.tag == e_station)
        {
            m_TrainSound.GetComponent<AudioSource>().enabled = false;
			canControll = false;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

            foreach (var _Track in _track)
            {
                _Track.acceleration.targetSpeed = 0.0f;
                _Track.brakes.targetSpeed = 0.0f;
                
            }
            StopAtSttion_Successfull(yes);
            StartCoroutine(DropPassengers_cor(2));
            
            levelup = true;
            
        }
    }
    /// <summary>
    /// Leaving before the bar is full resets it, sets stationLeft for the score penalty and flashes
    /// the missed-station warning. It then swaps group counter for group counter + 1 without
    /// advancing counter, so that next group must exist. With a full bar counter advances. E.g.
    /// with _p_eachLevel[0] = 3 on level 1, the third served stop turns every station into an end
    /// station instead of showing another group.
    /// </summary>
    void OnTriggerExit (Collider trig)
    {
        if (trig.gameObject.tag == s_station)
        {
            if(p_bar.fillAmount != 1)
            {
                ParkingBar_status(0);
                p_barBas.SetActive(no);
                trainStoped = false;
                stationLeft = true;
                StartCoroutine(StationMis_cor(2));
                _controller._passangers[counter].SetActive(false);
                _controller._passangers[counter + 1].SetActive(true);
            }
            else if (p_bar.fillAmount == 1)
            {
                counter++;
                if (_controller._p_eachLevel[indexLevel-1] == counter)
                {
                    foreach (var _Station in _controller._stations)
                    {
                        _Station.tag = e_station;
                    }
                }
                else
                {
                    _controller._passangers[counter].SetActive(true);
                }
                trainStoped = !trainStoped;
                ParkingBar_status(0);
            }
        }

    }
   
    /// <summary>
    /// Called on every physics step in a station and adds 0.005 each time, so the bar fills after
    /// about 200 calls, roughly 4 s at the default 0.02 s step. When full it sets canControll and
    /// switches to the front camera with the train box shown. It turns the sliders and train sound
    /// off and sends every passenger walking.
    /// </summary>
    public void StopAtSttion_Successfull(bool status)
    {
        speed.text = (0 + " kmp");
        p_barBas.SetActive(status);
        p_bar.enabled = status;
        p_bar.fillAmount += 0.005f;
        if (p_bar.fillAmount == 1)
        {
            p_barBas.SetActive(no);
            p_bar.enabled = no;
            canControll = yes;
            CameraSwitch(no, yes, yes, no,no);
            speed.text = (Mathf.FloorToInt(curruntSpeed * 3) + " kmp");

            foreach (var _Passengers in _passenger)
            {
                _Passengers.timeToSit = true;
            }
        }

    }
    /// <summary>
    /// Arguments in order: main camera, front camera, train box, sliders, train sound.
    /// </summary>
    public void CameraSwitch(bool mainCam, bool frontCam, bool trainActive, bool controllsActive,bool trainSound)
    {
        this.mainCam.gameObject.SetActive(mainCam);
        this.frontCam.gameObject.SetActive(frontCam);
        CompleteTrain_active(trainActive);
        Controlls_Active(controllsActive);
        m_TrainSound.GetComponent<AudioSource>().enabled = trainSound;
    }
    /// <summary>
    /// A disabled Slider ignores input, but Update still reads its last value.
    /// </summary>
    public void Controlls_Active(bool status)
    {
        acceleration_slider.enabled = status;
        brack_slider.enabled = status;
    }
    public void CompleteTrain_active(bool status)
    {
        train_Box.SetActive(status);
    }
    void ParkingBar_status(float fillAmount)
    {
        p_bar.fillAmount = fillAmount;
    }
    IEnumerator DropPassengers_cor(float _time)
    {
        yield return new WaitForSeconds(_time);
        _controller._dropPassengers.SetActive(yes);
    }
    IEnumerator Brake_cor(float _time)
    {
        yield return new WaitForSeconds(_time);
        brakeOffset =0;
    }
    IEnumerator SpeedWarning_cor(float _time)
    {
        audioSource.PlayOneShot(warning_music);
        speed_Warning.gameObject.SetActive(true);
        yield return new WaitForSeconds(_time);
        speed_Warning.gameObject.SetActive(false);
    }
    IEnumerator StationMis_cor(float _time)
    {
        audioSource.PlayOneShot(warning_music);
        stationMis_warnig.gameObject.SetActive(true);
        yield return new WaitForSeconds(_time);
        stationMis_warnig.gameObject.SetActive(false);
    }
    /// <summary>
    /// GameController calls this on failure to hide the slider backgrounds and the turn button.
    /// </summary>
    public void controlls_inActive(bool status)
    {
        acc_baseImg.gameObject.SetActive(status);
        brak_baseImg.gameObject.SetActive(status);
        turn.gameObject.SetActive(status);
    }

}
