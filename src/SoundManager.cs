using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays the scene's named clips: music on one source, sound effects on the other.
/// </summary>
public class SoundManager : MonoBehaviour {

    public static SoundManager Instance;

    public List<AudioClip> Clips;
    public AudioSource MusicSource;
    public AudioSource EffectSource;
    public float MusicFadeTime = 1f;

    Tween _musicFade;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// interrupt stops the effect that is playing before this one starts.
    /// </summary>
    public static void PlaySoundEffectOneShot(string clipName, bool interrupt = true) {
        if (interrupt) {
            Instance.EffectSource.Stop();
        }
        Instance.EffectSource.PlayOneShot(Instance.GetClip(clipName));
    }

    public static void PlayBackgroundMusic(string clipName, bool loop) {
        Instance.KillFade();
        Instance.MusicSource.clip = Instance.GetClip(clipName);
        Instance.MusicSource.loop = loop;
        Instance.MusicSource.Play();
    }

    /// <summary>
    /// fade lowers the music over MusicFadeTime before it stops; otherwise it stops at once.
    /// </summary>
    public static void StopBackgroundMusic(bool fade = true) {
        AudioSource music = Instance.MusicSource;
        Instance.KillFade();
        if (!fade) {
            music.Stop();
            return;
        }
        Instance._musicFade = DOTween.To(() => music.volume, x => music.volume = x, 0, Instance.MusicFadeTime)
            .OnComplete(() => { music.Stop(); music.volume = 1; });
    }

    void KillFade() {
        if (_musicFade != null) {
            _musicFade.Kill();
            _musicFade = null;
        }
        MusicSource.volume = 1;
    }

    AudioClip GetClip(string clipName) {
        return Clips.Find(x => x.name == clipName);
    }
}
