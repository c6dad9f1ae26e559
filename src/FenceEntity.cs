/*
 * A repairable fence with three visual phases. Update checks each frame whether a repair is
 * possible, meaning the fence is damaged and enough wood is held. It shows the repair prompt only
 * while the player stands in its trigger, and a right click then repairs. AddHealth and Damage
 * change health, play sound and particles, and switch the visible phase by thirds of maxHealth
 * through SetState.
 */
using UnityEngine;

public class FenceEntity : MonoBehaviour
{
    public ParticleSystem healPart;
    public ParticleSystem damagePart;

    public GameObject[] phases;

    public Resources resourceManager;

    public AudioClip[] repairsounds;
    public AudioClip[] damagesounds;

    public GameObject repairText;

    public float maxHealth;
    public float health;
    public float repairAmount;

    public int repairCost;
    private AudioSource audioS;

    private bool canRepair;
    private bool isClose;

    private void Start()
    {
        audioS = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // canRepair is recomputed every frame, so it follows changes to the wood count made
        // anywhere else.
        if(health < maxHealth && resourceManager.wood >= repairCost)
        {
            canRepair = true;
        }
        else
        {
            canRepair = false;
        }

        if(canRepair && isClose)
        {
            repairText.SetActive(true);
        }
        else
        {
            repairText.SetActive(false);
        }

        if(Input.GetMouseButtonDown(1) && canRepair && isClose)
        {
            AddHealth();
        }
    }
    
    /// <summary>
    /// OnTriggerStay sets the flag on every physics step while the player is inside, and
    /// OnTriggerExit clears it when they leave.
    /// </summary>
    private void OnTriggerStay(Collider target)
    {
        if(target.tag == "Player")
        {
            isClose = true;
        }
    }

    private void OnTriggerExit(Collider target)
    {
        if (target.tag == "Player")
        {
            isClose = false;
        }
    }

    public void AddHealth()
    {
        if (canRepair)
        {
            // Health is capped at maxHealth, but the full repairCost is paid even if less than
            // repairAmount was needed.
            health += repairAmount;

            if (health > maxHealth)
            {
                health = maxHealth;
            }

            audioS.PlayOneShot(repairsounds[Random.Range(0, repairsounds.Length)]);
            healPart.Play();

            // A negative amount makes AddWood spend wood.
            resourceManager.AddWood(-repairCost);

            // With maxHealth 90: above 60 shows phases[0] and above 30 shows phases[1]. A value of
            // 0 or below shows phases[2]. A value from just above 0 up to 30 matches none of these
            // and keeps whatever phase is already shown.
            if (health > (maxHealth / 3) * 2)
            {
                SetState(1);
            }
            else if (health > (maxHealth / 3))
            {
                SetState(2);
            }
            else if (health <= 0)
            {
                SetState(3);
            }
        }
        
    }

    public void Damage(float amount)
    {
        health = health - amount;

        audioS.PlayOneShot(damagesounds[Random.Range(0, damagesounds.Length)]);
        damagePart.Play();

        if (health > (maxHealth / 3) * 2)
        {
            SetState(1);
        }
        else if (health > (maxHealth / 3))
        {
            SetState(2);
        }
        else if (health <= 0)
        {
            SetState(3);
            // Health is floored at 0 only after phase 3 is shown, so repairs always start from 0
            // rather than a negative value.
            health = 0;
        }
    }

    /// <summary>
    /// Ids 1 to 3 show exactly one of phases[0..2] and hide the other two; any other id changes
    /// nothing. phases needs at least three entries.
    /// </summary>
    public void SetState(int id)
    {
        switch (id)
        {
            case 1:
                phases[0].SetActive(true);
                phases[1].SetActive(false);
                phases[2].SetActive(false);
                break;
            case 2:
                phases[0].SetActive(false);
                phases[1].SetActive(true);
                phases[2].SetActive(false);
                break;
            case 3:
                phases[0].SetActive(false);
                phases[1].SetActive(false);
                phases[2].SetActive(true);
                break;
            default:
                break;
        }
    }
}
