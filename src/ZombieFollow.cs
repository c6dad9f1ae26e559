using UnityEngine;
using UnityEngine.AI; 
public class ZombieFollow : MonoBehaviour
{

    public GameObject player;
    Animator anim;
    NavMeshAgent pathfinder;
    Rigidbody body;
    CharEntity playerEnt;
    public bool canMove = true;

    // Start is called before the first frame update
    void Start()
    {
       // Falls back to the scene object named "Char" when no player is assigned.
       if(player == null)
        {
            player = GameObject.Find("Char");
        }
        pathfinder = GetComponent<NavMeshAgent>();
        body = GetComponent<Rigidbody>();
        anim = this.GetComponent<Animator>();
        anim.SetBool("Walk", true);
        playerEnt = player.GetComponent<CharEntity>();
    }

    // Update is called once per frame
    void Update()
    {
        // Re-aims the path at the player every frame and lets the agent go again; when the player is
        // dead or canMove is off, the agent stops instead.
        if(canMove && playerEnt.dead == false)
        {
            pathfinder.SetDestination(player.transform.position);
            pathfinder.isStopped = false;
            anim.SetBool("Walk", true);
        }
        else
        {
            anim.SetBool("Walk", false);
            pathfinder.isStopped = true;
        }
    }
}
