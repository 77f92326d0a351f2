/*
 * Links three exposed mixer parameters to on-screen labels and pools AudioSource objects for
 * one-shot sounds. The slider callbacks write the slider value into the mixer and show it
 * truncated to an integer. OnEnable fills the labels from the mixer's current values. Start builds
 * a pool of ten sound players from the prefab. PlaySound takes one from that pool, copies clip,
 * priority, volume and pitch onto its AudioSource and places it, and a coroutine returns it to the
 * pool once the clip's length has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using TMPro;

public class AudioManager : Singleton<AudioManager>
{
    [Header("Manual Settings")]

    // Audiomixermaster in the inspector (put it in)
    [SerializeField]
    private AudioMixer m_mixer;


    [SerializeField]
    private TextMeshProUGUI m_masterVolume;
    [SerializeField]
    private TextMeshProUGUI m_bgmVolume;
    [SerializeField]
    private TextMeshProUGUI m_sfxVolume;

    [SerializeField]
    private GameObject m_SoundPlayerPrefab;

    /// <summary>
    /// Created in Start, so PlaySound called before Start does nothing.
    /// </summary>
    private ObjectPool m_SoundPlayerPool;



    // Start is called before the first frame update
    void Start()
    {
        m_SoundPlayerPool = gameObject.AddComponent<ObjectPool>();
        // Ten players are prepared up front and parented to this object's transform.
        m_SoundPlayerPool.BeginPool(m_SoundPlayerPrefab, 10, transform);
    }

    private void OnEnable()
    {
        // Only the master label is tested before all three labels are written.
        if (m_masterVolume != null)
        {
            // this will show the text right after start and not only when adjusting the sliders
            m_masterVolume.text = GetVolume("MasterVolume").ToString();
            m_bgmVolume.text = GetVolume("BgmVolume").ToString();
            m_sfxVolume.text = GetVolume("SfxVolume").ToString();
        }
        else
        {
            Debug.Log("Mastevolume textmeshpro is null check if every thing is full");
        }
    }

    #region AudioMixerFunction

    /// <summary>
    /// GetFloat returns false for a name the mixer does not expose, and 0 is returned then. With
    /// _toInt the value is truncated toward zero, so -12.7 becomes -12.
    /// </summary>
    private float GetVolume(string _volumeName, bool _toInt = true)
    {
        if (m_mixer.GetFloat(_volumeName, out float volume))
        {
            if (_toInt)
            {
                return ToInt(volume);
            }
            else
            {
                return volume;
            }
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The raw slider value goes to the mixer and the truncated value is returned for display, so a
    /// slider at 3.9 sets 3.9 but shows 3.
    /// </summary>
    private int SetVolume(string _volumeName, float _value)
    {
        m_mixer.SetFloat(_volumeName, _value);
        return ToInt(_value);
    }

    private int ToInt(float _number)
    {
        // The cast truncates rather than rounds.
        return (int)_number;
    }

    #endregion

    #region AudioSliders
    /// <summary>
    /// Used as a slider callback: the whole Slider is passed in and its current value is read.
    /// </summary>
    public void SetMasterVolume(Slider _volume)
    {
        m_masterVolume.text = SetVolume("MasterVolume", _volume.value).ToString();
    }

    public void SetBgmVolume(Slider _volume)
    {
        m_bgmVolume.text = SetVolume("BgmVolume", _volume.value).ToString();
    }

    public void SetSfxVolume(Slider _volume)
    {
        m_sfxVolume.text = SetVolume("SfxVolume", _volume.value).ToString();
    }

    #endregion


    /// <summary>
    /// info.Clip must be set, because its length decides when the player goes back to the pool.
    /// </summary>
    public void PlaySound(AudioPlayInfo info, Vector3 _pos)
    {
        if (m_SoundPlayerPool != null)
        {

            PoolableObject spawnedObject = m_SoundPlayerPool.GetObject();
            AudioSource spawnedAudioSource = spawnedObject.GetComponent<AudioSource>();
           
            spawnedAudioSource.clip = info.Clip;
            spawnedAudioSource.priority = info.Priorty;
            spawnedAudioSource.volume = info.Volume;
            spawnedAudioSource.pitch = info.Pitch;
            spawnedObject.SpawnObject(_pos);
            // The delay is clip.length in scaled seconds, taken as given without regard to the
            // pitch just set.
            StartCoroutine(PoolSound(spawnedObject, spawnedAudioSource.clip.length));
        }
        
    }
    private IEnumerator PoolSound(PoolableObject poolableObject, float duration)
    {
        yield return new WaitForSeconds(duration);
        poolableObject.PoolObject();
    }
}
