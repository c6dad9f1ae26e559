/*
 * Holds the player's health and shows it in healthLabel. GetDamage sprays blood, lowers health and
 * then plays either a hit sound or the death sequence. Death freezes physics, disables the
 * collider and sets the dead flags on CharMove and CharAttack, which stops their input. LoadMenu
 * then shows the end label and changes scene after 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class CharEntity : MonoBehaviour
{
    public float health;

    public AudioClip[] deathsounds;
    public AudioClip[] hitSound;

    public GameObject[] bloodSpatters;

    public Text healthLabel;

    public GameObject endLabel;

    private CharMove moveManager;
    private CharAttack attackManager;
    private AudioSource audioS;
    private Animator anim;

    public bool dead;

    private void Start()
    {
        moveManager = GetComponent<CharMove>();
        attackManager = GetComponent<CharAttack>();
        audioS = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        // It shares CharAttack's splat prefabs, so only that component's array needs assigning.
        bloodSpatters = attackManager.bloodSpatters;

        UpdateLabel();
    }

    private void Update()
    {
        
    }

    public void GetDamage(float damage)
    {
        // 1 to 3 splats, placed just above the floor at 0.01 with a random yaw.
        int bloodspatterAmount = Random.Range(1, 4);

        for (int i = 0; i < bloodspatterAmount; i++)
        {
            Instantiate(bloodSpatters[Random.Range(0, bloodSpatters.Length)], new Vector3(transform.position.x, 0.01f, transform.position.z), Quaternion.Euler(90, Random.Range(0, 359), 0));
        }

        health -= damage;
        UpdateLabel();

        // The dead check makes the death sequence run once. Later hits take the else branch and
        // play a hit sound instead.
        if (health <= 0f && !dead)
        {
            // The body becomes kinematic with no gravity and its collider is turned off, so the
            // dead body stops falling and stops blocking or being hit.
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<CapsuleCollider>().enabled = false;

            dead = true;

            moveManager.dead = true;
            attackManager.dead = true;

            audioS.PlayOneShot(deathsounds[Random.Range(0, deathsounds.Length)]);

            anim.SetTrigger("Dead");

            StartCoroutine(LoadMenu());

        }
        else
        {
            audioS.PlayOneShot(hitSound[Random.Range(0, hitSound.Length)]);
        }
    }


    IEnumerator LoadMenu()
    {
        endLabel.SetActive(true);

        yield return new WaitForSeconds(5);

        // Loads the scene whose build index is one below the current scene's index.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);

        Debug.Log("Dont forget to uncomment endgame");
    }

    public void UpdateLabel()
    {
        healthLabel.text = health.ToString();
    }
}
