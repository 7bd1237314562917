using UnityEngine;

public class CarCollision : MonoBehaviour
{
    public AudioClip collisionAudioClip;
    private AudioSource collisionAudioSource;

    public int collisionCounter;

    void Start()
    {
        collisionAudioSource = SetUpEngineAudioSource(collisionAudioClip);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Counts every collision, including ones that play no sound.
        collisionCounter++;
        //check if clips are assigned and the audioSource is not null
        if (collisionAudioClip != null && collisionAudioSource != null)
        {
            // Stop before Play so a hit during playback restarts the clip from its start.
            collisionAudioSource.Stop();
            collisionAudioSource.Play();
        }
    }

    AudioSource SetUpEngineAudioSource(AudioClip clip)
    {
        //add a audio source to the game object
        AudioSource newAudioSource = gameObject.AddComponent<AudioSource>();
        //add the clip to the audio source
        newAudioSource.clip = clip;

        return newAudioSource;
    }
}
