using Pelnovan;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public float surfaceOffset = 1.5f;
        public GameObject setTargetOn;

        // Update is called once per frame
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hitInfo;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo))
                {
                    // Lifts the target off the hit surface along its normal by surfaceOffset
                    // units.
                    transform.position = hitInfo.point + hitInfo.normal*surfaceOffset;
                    if (setTargetOn != null)
                    {
                        // SendMessage logs an error if nothing on setTargetOn has a SetTarget
                        // method.
                        setTargetOn.SendMessage("SetTarget", transform);
                    }
                }
            }
        }
    }
}
namespace CTI
{
    public static class CTI_Utils
    {
        public static void SetTranslucentLightingFade(float TranslucentLightingRange, float FadeLengthFactor)
        {
            TranslucentLightingRange = TranslucentLightingRange *0.9f;
            float FadeStart = TranslucentLightingRange * FadeLengthFactor;
            // Reduces to 2 * range * FadeStart. Range 10 with factor 0.5 gives range 9, FadeStart
            // 4.5 and the vector (81, 81). A zero factor divides by zero.
            Shader.SetGlobalVector("_CTI_TransFade",new Vector2(TranslucentLightingRange * TranslucentLightingRange, FadeStart * FadeStart * (TranslucentLightingRange / FadeStart * 2)));
        }
    }
}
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

                float l_max = Max * max_a1;
                Max = Mathf.Max(l_max, l_avg) * max_a0 + l_max;
            }
            Intensity = l_avg;
        }
    }
}
