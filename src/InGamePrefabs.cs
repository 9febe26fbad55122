/*
 * A scene singleton that exposes audio mixer groups plus particle and interface prefabs set in the
 * Inspector; Awake assigns Instance, so the last instance to wake replaces earlier ones.
 */
using UnityEngine;

public class InGamePrefabs : MonoBehaviour {
    public static InGamePrefabs Instance;

    [Header("Звук")]
    public UnityEngine.Audio.AudioMixerGroup SoundAudioMixer;
    public UnityEngine.Audio.AudioMixerGroup MusicAudioMixer;

    [Header("Частицы")]
    public GameObject ExplosionPrefab;
    public GameObject SparksPrefab;

    [Header("Интерфейс")]
    public GameObject MiniMapArrowPrefab;
    public GameObject CarArrowPrefab;

    private void Awake() {
        Instance = this;
    }
}
