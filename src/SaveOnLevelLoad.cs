using UnityEngine;
using Pelnovan;

public class SaveOnLevelLoad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
		// Appends a save once when the scene starts, only if State reports a level.
		if (State.IsLevel)
			State.AppendSave();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
