/*
 * Marks the final passenger as boarded. When it touches a trigger tagged "InTarget", it hides
 * every cached Passengers object and itself, stops every train and switches each to the main
 * camera with sliders and train sound on. It then sets isSit. The train and passenger lists are
 * cached at Start.
 */
using UnityEngine;

public class LastPassenger : MonoBehaviour {

    public bool isSit;
    private TrainController[] _train;
	private Passengers[] _passengers;

	void Start ()
    {
        _train = FindObjectsOfType(typeof(TrainController)) as TrainController[];
		_passengers = FindObjectsOfType(typeof(Passengers)) as Passengers[];
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "InTarget")
        {
            foreach (var _Passengers in _passengers)
            {
                _Passengers.gameObject.SetActive(false);
            }

            gameObject.SetActive(false);
            foreach (var _Train in _train)
            {
                _Train.trainStoped = true;
                _Train.CameraSwitch(true, false, false, true, true);
            }
            isSit = true;
        }
    }
}
