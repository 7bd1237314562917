/*
 * Measures the loudness of the audio flowing through this object, as a smoothed level in Intensity
 * and a decaying peak in Max; both carry over from one buffer to the next.
 */
using UnityEngine;

namespace Assets.Scripts.Pelnovan.Behaviors
{
    public class PelnovanAudioSourceIntensity : MonoBehaviour
    {
        public float Intensity;
        public float Max;
        public float iir_a0 = 0.9f;
        public float max_a0 = 0.9f;

        void OnAudioFilterRead(float[] data, int channels)
        {
            float iir_a1 = 1.0f - iir_a0;
            float max_a1 = 1.0f - max_a0;

            float l_avg = Intensity;
            // Runs on the audio thread. Stepping by channels reads only the first channel of each
            // interleaved frame.
            for (int n = 0; n < data.Length; n += channels)
            {
                float val = data[n];
                val = Mathf.Abs(val);
                l_avg = val * iir_a0 + l_avg * iir_a1;

                // When the level is lower than the peak, the peak decays. With max_a0 0.9, Max 1
                // and level 0, Max drops to 0.19.
                float l_max = Max * max_a1;
                Max = Mathf.Max(l_max, l_avg) * max_a0 + l_max;
            }
            Intensity = l_avg;
        }
    }
}
