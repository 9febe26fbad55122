/*
 * Plays background music and UI click sounds and sets the mixer volumes from game settings. One
 * SoundManager survives scene loads. It listens for game state changes to switch between menu
 * music and random gameplay tracks, for ad events to mute, and for settings changes to reapply
 * volumes. Both mixer groups stay silent from Awake until Scores exists; after that, Update starts
 * a new clip whenever the source goes quiet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Serializable so its source and clips are assigned as one nested group in the Inspector.
/// </summary>
[Serializable]
public class AudioFilesManagers
{
    public AudioSource SourceClick;

    public AudioClip MoneyClick,
                     EasyClick,
                     SlowClick,
                     DeathSound;
}

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    [SerializeField] private AudioMixer _masterMixer;

    [SerializeField] private string _menuMusic;
    [SerializeField] private string[] _music;

    public AudioFilesManagers AudioFilesManager;

    [SerializeField] private AudioSource _source;

    private int _currentTrack;
    private bool _isMenu = true,
                 _block = true;


    private void Awake()
    {
        // A later copy is destroyed before it subscribes, so only the first instance receives the
        // events.
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        GameControllers.GameStateChanged += OnGameStateChanged;
        AdManager.AudioResolver += AudioResolver;
        SettingsManager.VolumeChanged += VolumeChanged;
        
        // -80 dB silences both groups while _block holds the music loop back.
        _masterMixer.SetFloat("SoundEfx", -80);
        _masterMixer.SetFloat("MusicEfx", -80);
    }

    private IEnumerator Start()
    {
        while (Scores.Instance == null)
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);

        _block = false;
        VolumeChanged();
    }

    private void AudioResolver(bool mute)
    {
        Debug.Log("Mute sound");
        _masterMixer.SetFloat("SoundEfx", mute ? -80 : Settings.Instance.SoundVolume);
        _masterMixer.SetFloat("MusicEfx", mute ? -80 : Settings.Instance.MusicVolume);
    }

    public void VolumeChanged()
    {
        // Applies the settings volumes without checking mute, so calling it after
        // AudioResolver(true) brings the sound back.
        _masterMixer.SetFloat("SoundEfx", Settings.Instance.SoundVolume);
        _masterMixer.SetFloat("MusicEfx", Settings.Instance.MusicVolume);
    }

    private void Update()
    {
        if (_block || _source.isPlaying)
            return;

        _currentTrack = UnityEngine.Random.Range(0, _music.Length);
        // When a clip ends, the menu track repeats in menus, while gameplay gets a fresh random
        // track each time.
        _source.clip = Resources.Load<AudioClip>(_isMenu ? _menuMusic : _music[_currentTrack]);
        _source.Play();
    }

    private void OnGameStateChanged(GameState newState, GameState lastState)
    {
        AudioFilesManager.SourceClick.PlayOneShot(AudioFilesManager.EasyClick);

        var isMenu = false;
        switch (newState)
        {
            case GameState.MAIN_MENU:
            case GameState.GARAGE_MENU:
            case GameState.SHOP_MENU:
            case GameState.SHOP:
            case GameState.GARAGE:
            case GameState.GARAGE_CART:
            case GameState.GARAGE_SKINS:
            case GameState.GARAGE_WHEELS:
            case GameState.GARAGE_DETAILS:
            case GameState.GARAGE_UPGRADE:
            case GameState.GARAGE_STYLING:
            case GameState.SUBSCRIPTIONS:
            case GameState.BOXES:
            case GameState.CREDITS_MENU:
            case GameState.GOLD_MENU:
            case GameState.CARIERE_MENU:
            case GameState.DERBI_MENU:
            case GameState.INFO_MENU:
            case GameState.SETTINGS_MENU:
            case GameState.PROFILE_MENU:
                isMenu = true;
                break;
            
            // Pause counts as gameplay, so pausing does not restart the track; states not listed
            // here also fall through as gameplay.
            case GameState.PAUSE:
            case GameState.GAMEPLAY:
                isMenu = false;
                break;
            
            case GameState.END_GAME:
                isMenu = true;
                break;
        }
        
        // Music restarts only when the menu/gameplay category changes, not on every state change.
        if (isMenu == _isMenu)
            return;
        
        _isMenu = isMenu;
        
        _currentTrack = UnityEngine.Random.Range(0, _music.Length);
        _source.clip = Resources.Load<AudioClip>(_isMenu ? _menuMusic : _music[_currentTrack]);
        _source.Play();
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added has no effect on a C# event, so a destroyed
        // duplicate can run this too.
        AdManager.AudioResolver -= AudioResolver;
        SettingsManager.VolumeChanged -= VolumeChanged;
        GameControllers.GameStateChanged -= OnGameStateChanged;
    }
}
