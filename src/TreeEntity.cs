/*
 * A choppable tree: when health drops to zero it falls over with physics and is removed.
 */
using UnityEngine;

public class TreeEntity : MonoBehaviour
{
    public AudioClip fallingTree;
    public float health;
    public float mass;
    public float chopVelocity;

    private AudioSource audioS;

    public bool chopped;

    private void Start()
    {
        audioS = GetComponent<AudioSource>();
    }

    private void Update()
    {
        
    }

    public void GetDamage(float damage)
    {
        health = health - damage;

        // chopped makes the fall happen once, so no second Rigidbody is added. CharAttack also
        // reads it to stop paying out wood.
        if (health <= 0 && !chopped)
        {
            chopped = true;
            // Chop down tree
            Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();

            rigidbody.mass = mass;
            // A random horizontal push of up to chopVelocity on x and z tips the newly physical
            // tree over.
            rigidbody.velocity = new Vector3(Random.Range(-chopVelocity, chopVelocity), 0, Random.Range(-chopVelocity, chopVelocity));
            audioS.PlayOneShot(fallingTree);

            // The fallen tree is destroyed 10 seconds after the fatal hit.
            Destroy(gameObject, 10);
        }
    }
}
