using UnityEngine;

/// <summary>
/// Plays the game's sounds, each on an AudioSource of its own at the given position.
/// </summary>
public class AudioManager : MonoBehaviour
{
    void Awake()
    {
        SingletonManager.Instance.audioManager = this;
    }

    public AudioSource Play(AudioClip clip, Vector3 position, bool loop)
    {
        GameObject sound = new GameObject(clip.name);
        sound.transform.position = position;
        AudioSource source = sound.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.Play();
        if (!loop)
        {
            Destroy(sound, clip.length);
        }
        return source;
    }
}
