/*
 * Plays background music, gold-collect sounds and effect clips through up to five AudioSource
 * components on the same object, assigned by their order. InitAudio stores the clip arrays from an
 * AudioContainer and starts the default background track. Effect indices are routed either to the
 * main effect source or to a separate layered source, and dialog sounds use their own source.
 * Update runs only after InitAudio and tracks the gold combo timer that PlayGoldCollect resets.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    private AudioSource _bgmSource;
    private AudioClip[] _bgmClips;
    private AudioSource _goldSource;
    private AudioClip[] _goldClips;
    private AudioSource _effectSource;
    private AudioClip[] _effectClips;
    private AudioSource _dialogSource;
    private AudioSource _layeredSource;
    private bool _initialized;
    /// <summary>
    /// The gold combo pitch scale climbs 0.03 per collect, capped near 1.3. It resets to 1.0 after
    /// 0.6 seconds without a collect.
    /// </summary>
    private float _goldComboScale = 1.0f;
    private float _goldComboStep = 0.03f;
    /// <summary>
    /// Because PlayGoldCollect clamps before it adds the step, the stored scale can reach 1.33.
    /// </summary>
    private float _goldComboMax = 1.3f;
    private float _goldComboDefault = 1.0f;
    private float _goldTimer;
    private float _goldResetInterval = 0.6f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // At least three AudioSources are required, in order: background, gold, effects. A fourth
        // (dialog) and a fifth (layered) are optional and stay null when absent.
        AudioSource[] audios = GetComponents<AudioSource>();
        _bgmSource = audios[0];
        _bgmSource.maxDistance = 1000;
        _goldSource = audios[1];
        _effectSource = audios[2];

        if (audios.Length > 3)
        {
            _dialogSource = audios[3];
        }

        if (audios.Length > 4)
        {
            _layeredSource = audios[4];
        }
    }

    public bool GetBGMMute()
    {
        return _bgmSource.mute;
    }
    public void SetBGMMute(bool mute)
    {
        _bgmSource.mute = mute;
    }
    /// <summary>
    /// Only the gold source is read here, because SetEffectMute keeps all effect sources at the
    /// same mute value.
    /// </summary>
    public bool GetEffectMute()
    {
        return _goldSource.mute;
    }
    public void SetEffectMute(bool Value)
    {
        _goldSource.mute = Value;
        _effectSource.mute = Value;
        if (_dialogSource != null)
        {
            _dialogSource.mute = Value;
        }
        if (_layeredSource != null)
        {
            _layeredSource.mute = Value;
        }
    }
    public void InitAudio(AudioContainer ac)
    {
        if (ac.backgroundSound != null)
        {
            _bgmClips = ac.backgroundSound;
            // The first clip of each array becomes the default clip for its source.
            _bgmSource.clip = _bgmClips[0];
        }

        if (ac.goldSound != null)
        {
            _goldClips = ac.goldSound;
            _goldSource.clip = _goldClips[0];
        }

        if (ac.effectsSound != null)
        {
            _effectClips = ac.effectsSound;
            _effectSource.clip = _effectClips[0];
        }

        _initialized = true;

        // Calling SwitchBackground after the flag is set starts the default background track as
        // soon as the clips arrive.
        SwitchBackground(GameDef.DefaultBackgroundMusic);
    }

    public void SwitchBackground(int index)
    {
        if (_bgmClips == null || index >= _bgmClips.Length || _bgmClips[index] == null)
        {
            DebugManager.Instance().Log("SwitchBackground 没有音效" + index);
            return;
        }

        // A running effect on the main effect source is stopped before the music changes.
        if (_effectSource != null && _effectSource.isPlaying)
        {
            _effectSource.Stop();
        }

        if (_bgmSource != null)
        {
            _bgmSource.clip = _bgmClips[index];
            _bgmSource.loop = true;
            _bgmSource.Play();
        }

    }

    public void PlayDialogAudio(int Index)
    {
        // Dialog sounds are taken from the same effect clip array but played on the dialog source,
        // so they do not cut off the main effect.
        if (_effectClips == null || Index >= _effectClips.Length || _effectClips[Index] == null)
        {
            DebugManager.Instance().Log("PlayDialogAudio 没有音效" + Index);
            return;
        }

        if (_dialogSource != null)
        {
            _dialogSource.clip = _effectClips[Index];
            _dialogSource.loop = false;
            _dialogSource.Play();
        }
    }
    /// <summary>
    /// No bounds check here: the only caller, PlayAudio, has already validated Index.
    /// </summary>
    void PlayLayeredAudio(int Index)
    {
        if (_layeredSource != null)
        {
            _layeredSource.clip = _effectClips[Index];
            _layeredSource.loop = false;
            _layeredSource.Play();
        }
    }
    public void PlayAudio(int Index, bool loop = false, bool stopCurrentMusic = false)
    {
        if (_effectClips == null || Index >= _effectClips.Length || _effectClips[Index] == null)
        {
            DebugManager.Instance().Log("PlayAudio 没有音效" + Index);
            return;
        }

        // The five layered effect indices play on their own source, so they can overlap a clip on
        // the main effect source without interrupting it.
        if (Index == GameDef.LayeredEffectAudio1 || Index == GameDef.LayeredEffectAudio2 || Index == GameDef.LayeredEffectAudio3 || Index == GameDef.LayeredEffectAudio4 || Index == GameDef.LayeredEffectAudio5)
        {
            PlayLayeredAudio(Index);
            return;
        }
        if (_effectSource != null)
        {
            _effectSource.clip = _effectClips[Index];
            _effectSource.loop = loop;
            _effectSource.Play();
            // Background music is stopped only on request and only when it is not muted.
            if (GetBGMMute() == false && stopCurrentMusic == true)
            {
                _bgmSource.Stop();
            }
        }
    }

    public void StopAudio()
    {
        if (_effectSource != null)
        {
            _effectSource.Stop();
        }
    }

    public void PlayGoldCollect()
    {
        // Each collect restarts the idle timer that Update uses for the reset. After three quick
        // collects the scale reads 1.09.
        _goldTimer = 0.0f;
        if (_goldComboScale >= _goldComboMax)
        {
            _goldComboScale = _goldComboMax;
        }
        _goldSource.Play();
        _goldComboScale += _goldComboStep;
    }

    void Update()
    {
        if (_initialized == false)
        {
            return;
        }

        _goldTimer += Time.deltaTime;

        if (_goldTimer >= _goldResetInterval)
        {
            _goldComboScale = _goldComboDefault;
        }
    }

}
