/*
 * Plays UI feedback through the assigned AudioSource: one clip when the pointer enters the element
 * and another when it is pressed. An unassigned clip is skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSounds : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    public AudioSource audioSource;
    public AudioClip highlightSound;
    public AudioClip clickSound;
    public void OnPointerEnter(PointerEventData ped)
    {
        if(highlightSound != null)
        {
            audioSource.PlayOneShot(highlightSound);
        }

    }

    public void OnPointerDown(PointerEventData ped)
    {
        if (clickSound != null)
        {
            audioSource.PlayOneShot(clickSound);
        }

    }
}
