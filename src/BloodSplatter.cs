/*
 * Destroys this splatter after decayTime plus a random whole-second offset.
 */
using UnityEngine;

public class BloodSplatter : MonoBehaviour
{
    public float decayTime;

    private void Start()
    {
        // The integer Random.Range excludes its upper bound, so the offset is -10 to 9 seconds; a
        // decayTime of 30 gives a lifetime of 20 to 39 seconds.
        Destroy(this.gameObject, decayTime + Random.Range(-10, 10));
    }
}
