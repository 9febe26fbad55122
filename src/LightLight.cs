/*
 * Flashes the light object on whenever the particle emitter on this object has live particles and
 * more than 0.2 s have passed since the last flash, playing lightSound if one is set. Each flash
 * resets the timer, so the light stays on for about 0.1 s.
 */
using UnityEngine;

public class LightLight : MonoBehaviour {

	private EllipsoidParticleEmitter pAnimator;
	public GameObject light;
	public AudioClip lightSound;
	private AudioSource source;
	private float currentTime = 0f;
	private float lastTime = 0.2f;

	// Use this for initialization
	void Start () {
		pAnimator = GetComponent<EllipsoidParticleEmitter> ();
		source = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {

		currentTime += Time.deltaTime;
		if(currentTime > lastTime && pAnimator.particleCount > 0)
			{
			light.SetActive(true);
			currentTime = 0f;
			if(lightSound != null)
				{
					source.PlayOneShot(lightSound);
				}
			}
		else
			{
			// This branch runs on every frame without a flash, so once 0.1 s has passed since the
			// last flash the light is switched off.
			if(currentTime > 0.1)
				{
				light.SetActive(false);
				}
			}
	}
}
