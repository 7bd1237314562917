/*
 * Plays a camera move on interaction: the camera flies from where it is to a point near target,
 * holds there, then flies back, and the CanMove, CanRotate and CanLook flags replace the movement
 * permissions until it returns. StartZoomOut pushes a game environment first and pops it only
 * after the last phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Pelnovan;

public class zoomout : IInteraction
{
    public CharacterController player;

    /// <summary>
    /// Values saved under the field name camera still load into this field.
    /// </summary>
    [FormerlySerializedAs("camera")]
    public GameObject Camera;
    public GameObject target;

    public float inactiveDuration = 0.5f, zoomOutDuration = 1.0f, zoomInDuration = 0.6f, startingDistance = .2f;
    public bool CanMove;
    public bool CanRotate;
    public bool CanLook;

    public override void Interact(GameObject parent) {
        StartCoroutine(StartZoomOut(player, Camera, target, zoomInDuration, zoomOutDuration, inactiveDuration, startingDistance));
    }

    public IEnumerator StartZoomOut(CharacterController player, GameObject camera,
            GameObject target, float zoomInDuration, float duration, float inactiveDuration, float startingDistance)
    {
        FlatGameEnv oldEnv = null;
        State.PushState(new GameEnv(canMove: CanMove, canRotate: CanRotate, canLook: CanLook), ref oldEnv);
        
        Vector3 targetPosition = target.transform.position;
        Quaternion targetRotation = target.transform.rotation;

        // The camera's starting pose is both where the first phase begins and where the last one
        // ends.
        Vector3 finalPosition = camera.transform.position;
        Quaternion finalRotation = camera.transform.rotation;

        // The distance at which to start zooming
        // How close to the target?
        targetPosition = Vector3.Lerp(targetPosition, finalPosition, startingDistance); //1 means starts furter away
        // startingDistance moves the target pose toward the camera's start: 0 keeps the target
        // itself, 1 keeps the camera where it is, and 0.2 stops a fifth of the way back from the
        // target.
        targetRotation = Quaternion.Lerp(targetRotation, finalRotation, startingDistance); //1 means starts furter away

        float currentTime = 0.0f;
        // First zoom in
        do
        {
            currentTime += Time.deltaTime;
            // Clamping time to the duration makes the last frame land exactly on t = 1 and ends
            // the loop; each do-while phase runs for at least one frame.
            currentTime = Mathf.Min(currentTime, zoomInDuration);

            camera.transform.position = Vector3.Lerp(finalPosition, targetPosition, currentTime / zoomInDuration);
            camera.transform.rotation = Quaternion.Lerp(finalRotation, targetRotation, currentTime / zoomInDuration);

            yield return null;
        } while (currentTime < zoomInDuration);

        currentTime = 0.0f;
        do
        {
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < inactiveDuration); // waits inactiveDuration

        //maths until the camera fits again
        currentTime = 0.0f;
        do
        {
            currentTime += Time.deltaTime;
            currentTime = Mathf.Min(currentTime, duration);

            // The return leg uses duration, which Interact fills from zoomOutDuration, not
            // zoomInDuration.
            camera.transform.position = Vector3.Lerp(targetPosition, finalPosition, currentTime / duration);
            camera.transform.rotation = Quaternion.Lerp(targetRotation, finalRotation, currentTime / duration);

            yield return null;
        } while (currentTime < duration);
        
        State.PopState(ref oldEnv);
    } //StartZoomOut

    //stops the player from moving outside of cutscenes
    void DisableMovement()
    {
        PlayerMovement2.canMove = false;
    }
    //Allows the player to move outside of cutscenes
    void EnableMovement()
    {
    }

    // Update is called once per frame
    void Update(){}
}
