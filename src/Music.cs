using UnityEngine;

public class Music : MonoBehaviour
{
    public float intensity = 3f;
    public float filter = 0.9f;
    public AudioSource audio;
    Vector3 scale;
    float fv;

    // Start is called before the first frame update
    void Start()
    {
        scale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the newest output sample of channel 0 is read, so fv follows its signed value.
        var data = audio.GetOutputData(1, 0);

        float rms = data[0];
        // With filter 0.9 each frame keeps 90% of the old value; fv 0.1 and intensity 3 scale by
        // 1.3.
        fv  = fv * filter + rms * (1 - filter);

        transform.localScale = scale * (1 + fv * intensity);
    }
}
