using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class FootstepLookup : MonoBehaviour
{
    [System.Serializable]
    public struct LabelClip
    {
        public string label;
        public AudioClip clip;
    }
    public LabelClip[] labelClips;
    public LabelClip[] thudLabelClips;

    public Dictionary<string, AudioClip> map;
    public Dictionary<string, AudioClip> thudMap;

    // Start is called before the first frame update
    void Start()
    {
        // ToDictionary throws if two entries share a label or a label is null, so labels must be
        // unique.
        map = labelClips.ToDictionary(x => x.label, x => x.clip);
        thudMap = thudLabelClips.ToDictionary(x => x.label, x => x.clip);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
