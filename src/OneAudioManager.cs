using UnityEngine;

/// <summary>
/// The music, on the object named audiomanager: changemusic plays one of its tracks, stopplay stops it.
/// </summary>
public class OneAudioManager : MonoBehaviour
{
    public AudioClip[] clips;
    AudioSource audioSource;
    void Start()
    {
        audioSource=GetComponent<AudioSource>();
    }
    public void changemusic(int i)
    {
        audioSource.clip=clips[i];
        audioSource.Play();
    }
    public void stopplay()
    {
        audioSource.Stop();
    }
}
