/*
 * Plays hover, hover-exit and click clips as one-shots through one shared AudioSource, so they can
 * overlap, from parameterless public methods.
 */
using UnityEngine;

public class ButtonSounds : MonoBehaviour
{
    public AudioSource source;

    public AudioClip hoverSound;
    public AudioClip hoverExitSound;

    public AudioClip clickSound;

    public void HoverSound()
    {
        source.PlayOneShot(hoverSound);
    }

    public void HoverExitSound()
    {
        source.PlayOneShot(hoverExitSound);
    }

    public void ClickSound()
    {
        source.PlayOneShot(clickSound);
    }
}
