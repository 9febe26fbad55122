/*
 * Spawns a snowman ahead of the moving player car every _spawnTime seconds of scaled time, each
 * one larger than the last, and raises it out of the ground with a particle burst. Update only
 * counts time and starts a coroutine. Each coroutine runs independently, so several can be waiting
 * or animating at once.
 */
using System.Collections;
using UnityEngine;

public class SnowManController : MonoBehaviour
{
    [SerializeField] private GameObject _snowManPrefab,
                                        _snowManParticlesPrefab;

    [SerializeField] private float _spawnTime = 1f;

    private float _curTime;
    private int _snowManNumber;

    private void Update()
    {
        _curTime += Time.deltaTime;
        if (_curTime < _spawnTime)
            return;

        _curTime = 0;
        StartCoroutine(ShowSnowMan());
    }

    private IEnumerator ShowSnowMan()
    {
        GameObject carO;
        do
        {
            carO = GameObject.FindGameObjectWithTag("Player");
            yield return new WaitForSeconds(Time.deltaTime);
        } while (!carO);

        // A car at 10 units per second or slower gets no snowman, and the count does not advance.
        if (carO.GetComponent<Rigidbody>().velocity.magnitude <= 10f)
            yield break;
        
        var car = carO.transform;

        var snowMan = Instantiate(_snowManPrefab);
        // The scale factor is count times 1.1, clamped to 1..10: count 0 gives 1, 3 gives 3.3, and
        // 10 gives 11, clamped to 10.
        var newScale = snowMan.transform.localScale * Mathf.Clamp(_snowManNumber != 0 ? _snowManNumber * 1.1f : 1f, 1f, 10f);
        snowMan.transform.localScale = newScale;
        snowMan.transform.position = car.transform.position + car.GetComponent<Rigidbody>().velocity.normalized * 20f;
        _snowManNumber++;

        var startPositionY = 0f;
        // If nothing is hit below, the snowman sits at height 0.
        if (Physics.Raycast(snowMan.transform.position, Vector3.down, out var hit))
            startPositionY = hit.point.y;
        snowMan.transform.position = new Vector3(snowMan.transform.position.x, startPositionY, snowMan.transform.position.z);
        
        var particles = Instantiate(_snowManParticlesPrefab, snowMan.transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        var particlesMain = particles.main;
        // The count has already been incremented here, so the particles use the next factor: the
        // first snowman has scale 1 but particles 1.1.
        particlesMain.startSizeMultiplier *= Mathf.Clamp(_snowManNumber != 0 ? _snowManNumber * 1.1f : 1f, 1f, 10f);
        var particlesShape = particles.shape;
        particlesShape.scale *= Mathf.Clamp(_snowManNumber != 0 ? _snowManNumber * 1.1f : 1f, 1f, 10f);
        particles.Play();

        Destroy(particles.gameObject, 8f);

        var time = 0f;
        var oldPosition = snowMan.transform.position;
        while (time < 1f)
        {
            time += Time.deltaTime;
            // Rises from one scaled height below the ground up to ground level over about one
            // second.
            snowMan.transform.position = new Vector3(oldPosition.x, Mathf.Lerp(oldPosition.y - newScale.y, startPositionY, time / 1f), oldPosition.z);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
