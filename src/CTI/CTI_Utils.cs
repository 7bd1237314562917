using UnityEngine;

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
