/*
 * Holds the player's wood count and keeps the UI label in step with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Resources : MonoBehaviour
{
    public Text woodcount;
    public int wood;
    void Start()
    {
        UpdateLabel();
    }
    void Update()
    {
        
    }

    /// <summary>
    /// Negative amounts spend wood, and nothing here stops the count going below zero.
    /// </summary>
    public void AddWood(int amount)
    {
        wood += amount;
        UpdateLabel();
    }

    public void UpdateLabel()
    {
        woodcount.text = wood.ToString();
    }
}
