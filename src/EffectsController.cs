/*
 * Cycles a timed wind event. After a wait it turns on the dust storm, wind zone, propeller
 * animation and sound, and tilts global gravity sideways. After RunTime seconds it switches
 * everything off and picks the next wait. Start puts everything into the off state before the loop
 * begins.
 */
using UnityEngine;
using System.Collections;


public class EffectsController : MonoBehaviour
{
    [Header("Даст шторм")]
    public GameObject DustStormObject;

    [Header("Вайнд зона")]
    public GameObject WindZoneObject;

    [Header("Пропеллер")]
    public Animator PropellerAnimator;

    [Header("Звук")]
    public AudioSource SoundObject;

    [Header("Минимальная гравитация")] public int minGravityValue = 10;

    [Header("Максимальная гравитация")] public int maxGravityValue = 20;

    [Header("Минимальное время включения")]
    public int minTimeValue = 30;

    [Header("Максимальная время включения")]
    public int maxTimeValue = 40;

    [SerializeField]
    private int currentTimeValue = 6;

    [Header("Время выполнения")] public float RunTime = 14;

    private void Start()
    {
        DustStormObject.SetActive(false);
        WindZoneObject.SetActive(false);
        PropellerAnimator.Play("None");
        SoundObject.Stop();
        // Physics.gravity is global, so the sideways pull affects every rigidbody in the scene,
        // not just this object.
        Physics.gravity = new Vector3(0, -9.81f, 0);

        StartCoroutine(RunEffect());
    }

    private IEnumerator RunEffect()
    {
        while (true)
        {
            // The first wait uses the serialized currentTimeValue (6 unless changed in the
            // inspector). Later waits use the random value picked at the end of the previous
            // cycle.
            yield return new WaitForSeconds(currentTimeValue);
            DustStormObject.SetActive(true);
            WindZoneObject.SetActive(true);
            PropellerAnimator.Play("Run");
            SoundObject.Play();
            // Integer Random.Range excludes the maximum, so with 10 and 20 the sideways pull is 10
            // to 19.
            Physics.gravity = new Vector3(Random.Range(minGravityValue, maxGravityValue), -9.81f, 0);
            yield return new WaitForSeconds(RunTime);
            DustStormObject.SetActive(false);
            WindZoneObject.SetActive(false);
            PropellerAnimator.Play("None");
            SoundObject.Stop();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            // The same rule applies here: with 30 and 40, the next wait is 30 to 39 seconds.
            currentTimeValue = Random.Range(minTimeValue, maxTimeValue);
        }
    }
}
