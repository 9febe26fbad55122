/*
 * Fades the Light on this object linearly to zero over life seconds and, by default, destroys the
 * object once it gets there.
 */
using UnityEngine;

namespace MelneNix
{
    public class BetterLightScript : MonoBehaviour
    {
        Light li;

        [Header("Seconds to dim the light")]
        public float life = 0.2f;

        float initIntensity;

        public bool killAfterLife = true;

        // Use this for initialization
        void Start()
        {
            if (gameObject.GetComponent<Light>())
            {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;// cache initial light intensity
            }
            else
            {
                print("No light object found on " + gameObject.name);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Without a Light component on the object, Update does nothing.
            if (gameObject.GetComponent<Light>())
            {
                // Each frame removes initIntensity × deltaTime / life, so intensity 2 with life
                // 0.2 falls by 10 per second and reaches 0 after 0.2 seconds.
                li.intensity -= (initIntensity) * (Time.deltaTime / life);// fade it out

                if (killAfterLife)
                {
                    if (li.intensity <= 0)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
