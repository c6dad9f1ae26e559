/*
 * Fades roof and wall objects when the player enters this trigger and restores them when the
 * player leaves. Awake switches each item's material to a blending setup. Update then steps every
 * item's alpha toward targetAlpha while someone is inside, or back toward 1 otherwise. It stops
 * once a fade reports finished, and the enter and exit triggers re-arm it.
 */
using UnityEngine;

public class HideRoof : MonoBehaviour
{

    public GameObject[] hideItems;

    public float fadeSpeed;
    public float targetAlpha;

    private bool someoneInside;
    private bool finished;

    private void Awake()
    {
        foreach (GameObject item in hideItems)
        {
            // Reading Renderer.material gives this renderer its own material instance, so the
            // changes here do not spread to other objects using the same material.
            Material material = item.GetComponent<Renderer>().material;

            if (item.tag == "roof")
            {
                // Roof items get premultiplied-alpha blending without depth writes in the
                // transparent queue 3000, so lowering alpha fades them smoothly.
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
            }
            else
            {
                // Other items use alpha test with a cutoff of 1 in queue 2450. Any alpha below 1
                // is clipped, so these vanish as soon as fading starts instead of fading
                // gradually.
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.EnableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.SetFloat("_Cutoff", 1);
                material.renderQueue = 2450;
            }
        }
    }

    private void Update()
    {
        // The finished check stops per-frame work once a fade has stopped, until a trigger event
        // clears finished.
        if (someoneInside)
        {
            if (!finished)
            {
                FadeMultipleOut(hideItems, fadeSpeed, targetAlpha);

                Debug.Log("Fading out.");
            }
        }
        else
        {
            if (!finished)
            {
                FadeMultipleIn(hideItems, fadeSpeed, 1);

                Debug.Log("Fading in.");
            }
        }
    }

    private void OnTriggerEnter(Collider target)
    {
        if(target.tag == "Player")
        {
            // Resetting finished here and on exit lets a new fade start even if the last one had
            // stopped.
            someoneInside = true;
            finished = false;

            Debug.Log("Sameone walked inside.");
        }
    }

    private void OnTriggerExit(Collider target)
    {
        if (target.tag == "Player")
        {
            someoneInside = false;
            finished = false;

        }
    }

    public void FadeMultipleOut(GameObject[] objects, float speed, float target)
    {
        foreach (GameObject item in objects)
        {
            Color temp = item.GetComponent<Renderer>().material.color;

            // Each frame lowers alpha by speed × deltaTime. With fadeSpeed 2 at 60 fps, each step
            // is about 0.033, so going from 1 to 0.3 takes about 21 frames. The last step can
            // overshoot below the target.
            if(temp.a > target)
            {
                temp.a = temp.a - speed * Time.deltaTime;
                item.GetComponent<Renderer>().material.color = temp;
            }
            else
            {
                // finished is set as soon as any one item has reached the target, which stops the
                // fade for all items on later frames.
                finished = true;
            }
        }
    }

    public void FadeMultipleIn(GameObject[] objects, float speed, float target)
    {
        foreach (GameObject item in objects)
        {
            Color temp = item.GetComponent<Renderer>().material.color;

            // This mirrors the fade-out step, raising alpha toward target; Update passes 1 as
            // target.
            if (temp.a < target)
            {
                temp.a = temp.a + speed * Time.deltaTime;
                item.GetComponent<Renderer>().material.color = temp;
            }
            else
            {
                finished = true;
            }
        }
    }
}
