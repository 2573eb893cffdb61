/*
 * Walks a passenger to the object named "OutTarget" once any train has levelup set, then plays
 * "Idle" when it enters a trigger tagged "OutTarget". Trains are cached once in Start, and while
 * levelup stays true every frame replays "Walk" and re-sends the destination.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(NavMeshAgent))]
public class DropPassanger : MonoBehaviour
{
	   public Animator anim;
	   NavMeshAgent agent;
	   public bool timeToSit;
	   public bool isSit;
	   public bool walkNow;
	   public int counter;
	   GameController _gamePlayController;
	   TrainController[] _train;

	   // Use this for initialization
	   void Start()
	   {
		   _gamePlayController = FindObjectOfType(typeof(GameController)) as GameController;
		   _train = FindObjectsOfType(typeof(TrainController)) as TrainController[];
		   anim = gameObject.GetComponent<Animator>();

	   }

	   // Update is called once per frame
	   void Update()
	   {
		   foreach (var train in _train)
		   {
			   if (train.levelup == true)
			   {
				   anim.Play("Walk");

				   // The agent is enabled first because SetDestination needs an active agent.
				   gameObject.GetComponent<NavMeshAgent>().enabled = true;
			
				   gameObject.GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("OutTarget").transform.position);
			   }
		   }

	   }

	   void OnTriggerEnter(Collider col)
	   {
		   // This checks the tag, while Update finds the target by name, so the target needs both.
		   if (col.gameObject.tag == "OutTarget")
		   {
			   print("trigerd2");
			   anim.Play("Idle");
			   print("trigerd2");
		   }
	   }
}
