using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class timedactiveinactive : IInteraction
{
    public GameObject GameObject;
    [SerializeField]
    private float delay =1f;
    public bool SetTo;

    public override void Interact(GameObject parent) {
        // Each Interact starts its own timer. delay is private but serialized, so it is set in the
        // inspector.
        StartCoroutine (SetActiveAfter(delay));
    }

    void dispenseItem()
    {
    }

    // Start is called before the first frame update
    void Start() {
        // With no target set, the holder of this component is toggled. If it goes inactive during
        // the wait, the coroutine stops.
        if(GameObject ==null){
            GameObject=gameObject;
        }
    }

    // Update is called once per frame
    void Update(){}

    IEnumerator SetActiveAfter (float _delay) {
        yield return new WaitForSeconds(_delay);
        GameObject.SetActive(SetTo);
    } 
}
