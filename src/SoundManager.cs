using UnityEngine;

/// <summary>
/// Plays the sound effects and the background music.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Effect ids: indices into clips.
    /// </summary>
    public const int BALLHITBALL_ID = 0;
    public const int BALLHITTABLE_ID = 1;
    public const int BALLPOTTED_ID = 2;
    public const int CUEHITBALL_ID = 3;

    public AudioClip[] clips;
    public AudioSource effectsSource;
    public AudioSource musicSource;

    /// <summary>
    /// Plays nothing while sound is off.
    /// </summary>
    public void PlaySound(int id, float volume)
    {
        if (GameProperties.isSoundEnabled)
        {
            effectsSource.PlayOneShot(clips[id], volume);
        }
    }

    /// <summary>
    /// Music on starts the looping music at full volume; off leaves it stopped and silent.
    /// </summary>
    public void InitMusic()
    {
        musicSource.loop = true;
        if (GameProperties.isMusicEnabled)
        {
            musicSource.volume = 1f;
            PlayBackgroundMusic();
        }
        else
        {
            musicSource.volume = 0f;
            StopBackgroundMusic();
        }
    }

    public void PlayBackgroundMusic()
    {
        musicSource.Play();
    }

    public void StopBackgroundMusic()
    {
        musicSource.Stop();
    }
}
