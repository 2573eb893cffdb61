/*
 * Moves a waiting passenger to the train. Once TrainController sets timeToSit, it plays the walk
 * animation and steers its NavMeshAgent toward the object named "InTarget". Entering a trigger
 * with that tag hides the passenger and sets isSit.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent (typeof(CapsuleCollider))]
[RequireComponent (typeof(NavMeshAgent))]
public class Passengers : MonoBehaviour {

    private Animator anim;
    private NavMeshAgent agent;
    public bool timeToSit;
    public bool isSit;
	public int counter;
    private GameController _gamePlayController;
    private TrainController[] _train;

    void Start() 
    {
        _gamePlayController = FindObjectOfType(typeof(GameController)) as GameController;
        _train = FindObjectsOfType(typeof(TrainController)) as TrainController[];

        anim = GetComponent<Animator>();
    }
    /// <summary>
    /// The destination is looked up by name and reset every frame while timeToSit is true, so the
    /// passenger follows the target if it moves.
    /// </summary>
    void Update()
    {
        if (timeToSit)
        {
            anim.Play("Walk");
            gameObject.GetComponent<NavMeshAgent>().enabled = true;
            gameObject.GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("InTarget").transform.position);
        }
    }
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "InTarget")
        {
            gameObject.SetActive(false);
            isSit = true;
        }
    }
}
