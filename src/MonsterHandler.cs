/*
 * Runs the zombie waves and the music. Update starts the looping soundtrack once the AudioSource
 * falls silent. It starts a one-off startCooldown timer and then spawns waves. Each wave clears
 * nextwave, starts a timer that sets it again, spawns the zombies and advances the wave counter,
 * so a new wave comes when the timer ends whether or not the last wave is dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MonsterHandler : MonoBehaviour
{
    public GameObject zombiePrefab;
    public Transform[] spawnpoints;
    public AudioSource audioS;
    public AudioClip soundtrack;

    public float waveCooldown;
    public float startCooldown;

    bool start;
    bool looping;
    public int wave = 1;
    bool nextwave = true;
    bool waitingOnStart = true;

    private void Start()
    {
        
    }

    private void Update()
    {
        // The soundtrack waits until the clip already playing on the AudioSource ends; looping
        // stops this from running again.
        if (!looping && !audioS.isPlaying)
        {
            looping = true;
            audioS.clip = soundtrack;
            audioS.loop = true;
            audioS.Play();
        }
        if (waitingOnStart)
        {
            waitingOnStart = false;
            StartCoroutine(Waitforstart());
        }
        if(start == true)
        {
            if (nextwave == true)
            {
                nextwave = false;
                // The wait grows with the wave: after wave 3 spawns, the next comes in
                // waveCooldown + 3 seconds.
                StartCoroutine(WaitForNextWave(wave));
                // The loop starts at 1, so it spawns wave × 2 − 1 zombies: 1 in wave 1, 3 in wave
                // 2, 5 in wave 3.
                for (int i = 1; i < wave * 2; i++)
                {
                    // Passing a Transform makes the zombie a child of a random spawn point, placed
                    // at that point.
                    Instantiate(zombiePrefab, spawnpoints[Random.Range(0, spawnpoints.Length)]);
                }
                wave++;
            }
        }
    }

    IEnumerator Waitforstart()
    {
        yield return new WaitForSeconds(startCooldown);
        start = true;
    }

    IEnumerator WaitForNextWave(float amount)
    {
        yield return new WaitForSeconds(waveCooldown + amount);
        nextwave = true;
    }
}
