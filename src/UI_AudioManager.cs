/*
 * Plays interface sound effects through the AudioSource on the same object, one public method per
 * clip. PlayOneShot lets sounds overlap rather than cut each other off.
 */
using UnityEngine;

public class UI_AudioManager : MonoBehaviour 
{
    private AudioSource source;

    public AudioClip uiOpenClose;
    public AudioClip uiSelect;
    public AudioClip uiHover;
    public AudioClip uiBomb;
    public AudioClip uiUndo;
    public AudioClip uiScreenCapture;

    private float soundPitch;


    private void Awake()
    {
        // Cached in Awake so it is ready before other objects call the play methods in their
        // Start.
        source = GetComponent<AudioSource>();
    }
    
    public void UI_OpenCloseSound() 
    {
        source.PlayOneShot(uiOpenClose);  
    }

    public void UI_SelectSound()
    {
        source.PlayOneShot(uiSelect);
    }

    public void UI_HoverSound()
    {
        source.PlayOneShot(uiHover);
    }

    public void UI_Bomb()
    {
        source.PlayOneShot(uiBomb);
    }

    public void UI_Undo()
    {
        source.PlayOneShot(uiUndo);
    }

    public void UI_ScreenCap()
    {
        source.PlayOneShot(uiScreenCapture);
    }
}
