/*
 * Runs the player's axe attack. Holding or clicking the left button after the cooldown locks
 * movement, starts the swing animation and starts waitForSwing. That coroutine plays a slash sound
 * and then calls ExecuteHit, which casts from the camera through the cursor and then from the
 * player toward that point. An enemy hit deals damage and sprays blood. A tree hit yields wood and
 * takes damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharAttack : MonoBehaviour
{
    public Camera cam;
    public AudioClip[] woodChopps;
    public AudioClip[] attackChops;
    public AudioClip[] axeSlashes;
    public LayerMask attackRayMask;
    public LayerMask attackHitRayMask;

    public GameObject[] bloodSpatters;

    public Resources resourceManager;



    public float attackDamage;
    public float harvestRate;
    public float attackCD;
    public float chopDur;
    public float swingDur;
    public float attackRange;
    public int harvestAmount;

    /// <summary>
    /// Time when the next attack is allowed; Update compares it with Time.time.
    /// </summary>
    private float lastAttack;
    /// <summary>
    /// Time when movement unlocks again after a swing; set from swingDur, separately from the
    /// cooldown.
    /// </summary>
    private float nextAnimStop;

    private CharMove moveManager;
    private Animator anim;
    private AudioSource audioS;

    public bool dead;

    private void Start()
    {
        anim = GetComponent<Animator>();
        moveManager = GetComponent<CharMove>();
        lastAttack = Time.time;
        audioS = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // Because GetMouseButton is also checked, holding the button repeats attacks once every
        // attackCD seconds.
        if (lastAttack <= Time.time && !dead)
        {
            if (Input.GetMouseButtonDown(0)|| Input.GetMouseButton(0))
            {

                moveManager.canMove = false;
                anim.SetTrigger("HitAxe");

                UpdateLastAttack(attackCD);

                StartCoroutine(waitForSwing());
            }
        }
        // Movement comes back once swingDur has passed, whatever attackCD is. With swingDur 0.5
        // and attackCD 1, the player can walk again after 0.5 s but can swing again only after 1
        // s.
        if (!moveManager.canMove)
        {
            if(nextAnimStop <= Time.time)
            {
                moveManager.canMove = true;
            }
        }
    }

    public void UpdateLastAttack(float dur)
    {
        lastAttack = Time.time + dur;
        nextAnimStop = Time.time + swingDur;
    }

    public void ExecuteHit()
    {
            // The first cast only finds where the cursor lands on attackRayMask surfaces; the
            // second cast decides what is struck.
            Vector3 rawScreenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, cam.transform.position.z);

            Ray lookRay = cam.ScreenPointToRay(rawScreenPos);
            RaycastHit hit;

            if (Physics.Raycast(lookRay, out hit, Mathf.Infinity, attackRayMask))
            {
                // The aim point is lifted by 1 and the start is set at height 1, so with flat
                // ground the attack ray runs level at about height 1.
                Vector3 lookVector = hit.point;
                lookVector.y += 1;
                Vector3 start = new Vector3(transform.position.x, 1, transform.position.z);

                
                Ray attackRay = new Ray(start, lookVector - start);

                RaycastHit attackHit;

                // attackRange limits only this second ray, so the cursor may point far beyond the
                // reach of the axe.
                if (Physics.Raycast(attackRay, out attackHit, attackRange, attackHitRayMask))
                {
                    if(attackHit.collider.tag == "enemy")
                    {
                    ZombieEntity entity = attackHit.collider.GetComponent<ZombieEntity>();
                    entity.GetDamage(attackDamage);
                    audioS.PlayOneShot(attackChops[Random.Range(0, attackChops.Length)]);

                    // The integer Random.Range excludes 4, so each enemy hit spawns 1 to 3 splats,
                    // each at height 0.1 with a random yaw of 0 to 358 degrees.
                    int bloodspatterAmount = Random.Range(1, 4);

                    for (int i = 0; i < bloodspatterAmount; i++)
                    {
                        Instantiate(bloodSpatters[Random.Range(0, bloodSpatters.Length)], new Vector3(attackHit.transform.position.x, 0.1f, attackHit.transform.position.z), Quaternion.Euler(90, Random.Range(0,359), 0));
                    }
                    Debug.Log("HIT ENEMY!");
                    }
                    else if(attackHit.collider.tag == "tree")
                    {
                    TreeEntity tree = attackHit.collider.GetComponent<TreeEntity>();
                    audioS.PlayOneShot(woodChopps[Random.Range(0, woodChopps.Length)]);

                    // Wood is added before GetDamage, so the blow that fells the tree still pays
                    // out; after that, chopped stops any further wood.
                    if (!tree.chopped)
                    {
                        resourceManager.AddWood(harvestAmount);
                    }
                        
                    tree.GetDamage(harvestRate);

                        

                        Debug.Log("HIT TREE!");
                    }
                }
            }
    }

    /// <summary>
    /// The hit is dealt 0.4 s after the click whatever swingDur is; the slash sound plays at half
    /// volume halfway through.
    /// </summary>
    IEnumerator waitForSwing()
    {
        yield return new WaitForSeconds(0.2f);

        audioS.PlayOneShot(axeSlashes[Random.Range(0, axeSlashes.Length)], 0.5f);

        yield return new WaitForSeconds(0.2f);

        ExecuteHit();
    }

}
