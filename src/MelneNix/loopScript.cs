using UnityEngine;
using System.Collections;

namespace MelneNix
{
    public class loopScript : MonoBehaviour
    {

        public GameObject chosenEffect;

        public float loopTimeLimit = 2f;// this is how long, in seconds, to wait between looping the effect. 

        // Use this for initialization
        void Start()
        {
            PlayEffect();
        }

        public void PlayEffect()
        {
            // Started by name. Each run starts a fresh coroutine and then ends, so at most one
            // copy is alive.
            StartCoroutine("EffectLoop");// start the effect looping, after effect has finished wait the time specified in "loopTimeLimit" then loop again. 
        }

        IEnumerator EffectLoop()
        {
            GameObject effectPlayer = Instantiate(chosenEffect, this.transform.position, this.transform.rotation) as GameObject;// create copy of the effect object

            // The copy lives for loopTimeLimit seconds whether or not the effect has finished.
            yield return new WaitForSeconds(loopTimeLimit);// wait for a time specified by user (public float)

            Destroy(effectPlayer);// destroy the created copy

            PlayEffect();// loop it back to beginning
        }
    }
}
