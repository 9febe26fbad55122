/*
 * Plays the serialized clip once through the AudioSource fetched from this object in Awake.
 */
using UnityEngine;

public class PlayOneSound : MonoBehaviour
{
    private AudioSource _source;

    [SerializeField]
    private AudioClip _clip;

    private void Awake()
    {
        this._source = base.GetComponent<AudioSource>();
    }

    public void PlaySound()
    {
        this._source.PlayOneShot(this._clip);
    }

}
