/*
 * Gives each zombie random clothing and skin colours at start by tinting the model's material
 * slots.
 */
using UnityEngine;

public class RandomizeZombie : MonoBehaviour
{
    public Color[] skinColors;
    public Color[] shirtColors;
    public Color[] pantsColors;
    public Color[] shoesColors;

    public GameObject model;

    Renderer rendererC;

    void Start()
    {
        rendererC = model.GetComponent<Renderer>();
        // Renderer.materials returns per-renderer instances, so every zombie gets its own colours.
        // The model needs at least four material slots: 0 shirt, 1 skin, 2 shoes, 3 pants.
        rendererC.materials[2].color = shoesColors[Random.Range(0, shoesColors.Length)];
        rendererC.materials[1].color = skinColors[Random.Range(0, skinColors.Length)];
        rendererC.materials[3].color = pantsColors[Random.Range(0, pantsColors.Length)];
        rendererC.materials[0].color = shirtColors[Random.Range(0, shirtColors.Length)];
    }


    void Update()
    {
        
    }
}
