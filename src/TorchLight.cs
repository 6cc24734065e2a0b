/*
 * Flickers a light by setting its intensity each frame to the running average of the last few
 * random values between minIntensity and maxIntensity.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Defiance;

namespace Archmage
{
    public class TorchLight : MonoBehaviour
    {
        public Light light;
        public float minIntensity;
        public float maxIntensity;
        public int smoothing;
        
        private Queue<float> smoothQueue;
        private float lastSum = 0f;

        public void Reset()
        {
            smoothQueue.Clear();
            lastSum = 0f;
        }

        void Start()
        {
            // Start overwrites any inspector values with 2, 2.5 and a window of 15.
            smoothQueue = new Queue<float>(smoothing);
            light = GetComponent<Light>();
            minIntensity = 2f;
            maxIntensity = 2.5f;
            smoothing = 15;
        }

        void Update ()
        {
            if (light == null)
            {
                return;
            }
            
            // Trimming the queue to smoothing minus one values before the enqueue keeps the window
            // at smoothing values. lastSum tracks their total, so the average needs no re-summing.
            while(smoothQueue.Count >= smoothing)
            {
                lastSum -= smoothQueue.Dequeue();
            } 
            
            var newIntensity = UnityEngine.Random.Range(minIntensity, maxIntensity); 
            
            smoothQueue.Enqueue(newIntensity);
            lastSum += newIntensity;
    
            light.intensity = lastSum / (float)smoothQueue.Count;
        }
    }
}
