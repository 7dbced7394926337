/*
 * Saves to slot 0 on every gaze call, with no button check. It then plays its particle system for
 * one main-module duration before stopping it.
 */
using UnityEngine;

public class SaveSlotA : MonoBehaviour, IGazeHandlers{

    ParticleSystem myParticles;

    void Start () {
	}

    public void handleGaze(RaycastHit hit)
    {
        SaveLoadControl.control.Save(0);
        ColorExplosion();
    }

    public float getTimeToWait()
    {
        return 1f;
    }

    void ColorExplosion()
    {
        myParticles = GetComponent<ParticleSystem>();
        ParticleSystem.MainModule settings = myParticles.main;
        float timeToShowVFX = settings.duration;
        myParticles.Play();

        Invoke("StopParticles", timeToShowVFX);
    }

    void StopParticles()
    {
        myParticles.Stop();
    }
}
