/*
 * Runs an enemy's health, sounds and melee attacks. Start caches the sibling Animator,
 * AudioSource, NavMeshAgent and ZombieFollow components that the other methods use. Update plays a
 * random idle groan at jittered intervals while the enemy is alive. OnTriggerStay hits objects
 * tagged Player or Fence through CharEntity or FenceEntity, rate-limited by attackSpeed. GetDamage
 * lowers health and, on the first drop to zero or below, halts movement, disables both colliders
 * and destroys the object after decay seconds.
 */
using UnityEngine;
using UnityEngine.AI;

public class ZombieEntity : MonoBehaviour
{
    public float health;
    public AudioClip[] deathsounds;
    public AudioClip[] hitSound;
    public AudioClip[] idleSound;
    public AudioClip[] attacksounds;
    public float minIdleSoundDelay;
    public float randomRangeGroan;
    public float attackDamage;
    public float decay;
    public float attackSpeed;

    AudioSource audioS;
    Animator anim;
    NavMeshAgent navigator;
    ZombieFollow movementManager;
    bool dead;
    float nextGroan;
    float nextAttack;

    // Start is called before the first frame update
    void Start()
    {
        anim = this.GetComponent<Animator>();
        audioS = GetComponent<AudioSource>();
        SetNextGroan();
        navigator = GetComponent<NavMeshAgent>();
        movementManager = GetComponent<ZombieFollow>();
    }

    // Update is called once per frame
    void Update()
    {
       
        // The dead check keeps a destroyed-soon corpse silent while its decay timer runs.
        if(nextGroan <= Time.time && dead == false)
        {
            SetNextGroan();
            audioS.PlayOneShot(idleSound[Random.Range(0, idleSound.Length)]);
        }
    }


    private void OnTriggerStay(Collider target)
    {
        // Player and Fence hits share one cooldown, so with attackSpeed 1.5 a hit at time 10
        // blocks every target until 11.5.
        if(nextAttack <= Time.time)
        {
            if (target.CompareTag("Player"))
            {
                nextAttack = Time.time + attackSpeed;
                GiveDamage(attackDamage, target.transform);
            }
            else if(target.CompareTag("Fence"))
            {
                nextAttack = Time.time + attackSpeed;
                DamageFurniture(attackDamage, target.transform);
            }
        }
    }

    public void GetDamage(float damage)
    {
        health -= damage;
        // The dead flag makes the death sequence run once; any later damage takes the else branch
        // and only plays a hit sound.
        if(health <= 0 && dead == false)
        {
            navigator.isStopped = true;
            movementManager.canMove = false;
            anim.SetBool("Walk", false);
            dead = true;
            gameObject.GetComponent<CapsuleCollider>().enabled = false;
            gameObject.GetComponent<BoxCollider>().enabled = false;

            audioS.PlayOneShot(deathsounds[Random.Range(0, deathsounds.Length)]);
            anim.SetTrigger("Die");
            Destroy(gameObject, decay);
        }
        else
        {
            audioS.PlayOneShot(hitSound[Random.Range(0, hitSound.Length)]);
        }
    }


    public void SetNextGroan()
    {
        // With minIdleSoundDelay 5 and randomRangeGroan 2, the next groan falls 3 to 7 seconds
        // from now.
        nextGroan = Time.time + minIdleSoundDelay + Random.Range(-randomRangeGroan, randomRangeGroan);
    }

    public void GiveDamage(float damage, Transform _target)
    {
        audioS.PlayOneShot(attacksounds[Random.Range(0, attacksounds.Length)]);
        CharEntity targetScript = _target.GetComponent<CharEntity>();
        targetScript.GetDamage(damage);
        anim.SetTrigger("Punch");
    }

    public void DamageFurniture(float damage, Transform _target)
    {
        audioS.PlayOneShot(attacksounds[Random.Range(0, attacksounds.Length)]);
        if(_target)
        {
            _target.GetComponent<FenceEntity>().Damage(attackDamage);
        }
      
        anim.SetTrigger("Punch");
    }
}
