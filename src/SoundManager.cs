/*
 * Plays game sound effects and music through mixer groups. One persistent instance is kept across
 * scenes, and duplicates are destroyed. Awake adds four AudioSource components, and the play
 * methods later reuse them, swapping clips. Effect volume comes from the "soundOn" setting and
 * music volume from "musicOn" times a multiplier, both read through GameManager.
 */
using UnityEngine.Audio;
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public enum MixerGroups {
        SoundFx,
        BackGroundMusicGroup,
        CoinsSound,
        DeathSound
    }

    public AudioSource audioSource;    //reference to the audio source

    public AudioMixer masterMixer;  //master mixer group
    public AudioMixerGroup SoundGroup;  //sfx group
    public AudioMixerGroup BackGroundMusicGroup;    //bg music group
    public AudioMixerGroup CoinsSound;
    public AudioMixerGroup DeathSound;
    public AudioMixerSnapshot menuActive;   //menu audio mixer group
    public AudioMixerSnapshot gameStarted;  //game audio mixer group

    public AudioClip crashSound;
    private AudioSource coinsMusicSource;

    public AudioClip deathMusic;
    private AudioSource brakeMusicSource;

    public AudioClip backgroundMusic;
    private AudioSource backgroundMusicSource;

    public AudioClip brakeSound;
    public AudioClip[] brakeSounds;

    private AudioSource buttonClickSource;

    public float musicVolumeMultiplier = 1f;

    private static SoundManager instance = null;
    /// <summary>
    /// If no instance has been registered yet, the first SoundManager found in the scene is used.
    /// </summary>
    public static SoundManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<SoundManager>();
            }
            return instance;
        }
    }

    private void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        } else if (instance != this)
            Destroy(gameObject);

        InitSound();
    }

    // Use this for initialization
    void Start() {
        // Intentinoally Left Empty
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Each call adds four more AudioSource components to this object. Crashes route through the
    /// CoinsSound group, brake sounds and death music through DeathSound, and clicks through
    /// SoundFx.
    /// </summary>
    public void InitSound() {
        coinsMusicSource = InitializeSoundFXAudioSource(gameObject, MixerGroups.CoinsSound, brakeSound, false);
        brakeMusicSource = InitializeSoundFXAudioSource( gameObject, MixerGroups.DeathSound, brakeSound, false);
        buttonClickSource = InitializeSoundFXAudioSource(gameObject, MixerGroups.SoundFx, brakeSound, false);
        backgroundMusicSource = InitializeSoundFXAudioSource(gameObject, MixerGroups.BackGroundMusicGroup,backgroundMusic, false);
    }

    /// <summary>
    /// The defaults give a fully 2D source (spatialBlend 0), so the distance and rolloff settings
    /// have no audible effect unless a spatial blend is passed.
    /// </summary>
    public AudioSource InitializeSoundFXAudioSource(GameObject soundSourceObject, MixerGroups mixerGroups, AudioClip clip = null, bool isLoop = false, float spatialBlend = 0f, float volume = 1f, float minDistance = 0.1f, float maxDistance = 0.2f) {
        AudioSource source = soundSourceObject.AddComponent<AudioSource>();

        switch (mixerGroups) {
            case MixerGroups.SoundFx:
                source.outputAudioMixerGroup = SoundGroup;
                break;
            case MixerGroups.BackGroundMusicGroup:
                source.outputAudioMixerGroup = BackGroundMusicGroup;
                break;
            case MixerGroups.CoinsSound:
                source.outputAudioMixerGroup = CoinsSound;
                break;
            case MixerGroups.DeathSound:
                source.outputAudioMixerGroup = DeathSound;
                break;
        };

        if (clip != null) {
            source.clip = clip;
        }

        source.playOnAwake = false;
        source.loop = isLoop;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.minDistance = minDistance;
        source.maxDistance = maxDistance;
        source.spatialBlend = spatialBlend;
        source.dopplerLevel = 0;
        source.spread = 0;
        source.volume = volume;

        return source;
    }

    public void PlaySound(AudioSource source) {
        source.Play();
    }

    public void PlayCrashSound() {
        // "soundOn" is stored as 0 or 1, so the volume is either silent or full.
        coinsMusicSource.volume = GameManager.Instance.pData.GetInt("soundOn");
        coinsMusicSource.clip = crashSound;
        coinsMusicSource.Play();
    }

    public void PlayBrakeSound() {
        // While a brake sound is still playing, new requests are dropped. Random.Range with ints
        // excludes the upper bound, so the index covers every clip.
        if (!brakeMusicSource.isPlaying) {
            int brakeSoundIndex = Random.Range(0, brakeSounds.Length);
            brakeMusicSource.volume = GameManager.Instance.pData.GetInt("soundOn");
            brakeMusicSource.clip = brakeSounds[brakeSoundIndex];
            brakeMusicSource.Play();
        }
    }

    public void PlayDeathMusic() {
        Debug.Log("death music : " + deathMusic);
        brakeMusicSource.clip = deathMusic;
        brakeMusicSource.Play();
    }

    public void PlayBackgroundMusic() {
        // Music uses the inspector audioSource, not the backgroundMusicSource created in
        // InitSound.
        if (!audioSource.isPlaying) {
            audioSource.clip = backgroundMusic;
            audioSource.volume = GameManager.Instance.pData.GetInt("musicOn") * musicVolumeMultiplier;
            audioSource.Play();
        }
    }

    public void StopBackgroundMusic() {
        if (audioSource.clip == backgroundMusic && audioSource.isPlaying) {
            audioSource.Stop();
        }
    }

    public void SetMusicVolume(float volume) {
        // The volume is clamped to the range 0 to 1 and kept as the multiplier for later plays.
        // For example, 1.4 with "musicOn" at 1 gives a volume of 1.
        float finalVol = Mathf.Clamp01(volume);
        musicVolumeMultiplier = finalVol;

        if (audioSource.clip == backgroundMusic) {
            audioSource.volume = GameManager.Instance.pData.GetInt("musicOn") * finalVol;
        }
    }

    public void PlayButtonClickSource() {
        buttonClickSource.Play();
    }
}
