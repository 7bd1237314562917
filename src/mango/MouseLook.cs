/*
 * Turns the player body and camera from look input and routes Focus and Interact presses to
 * whatever the camera points at. Input callbacks only latch the inspected and interacted flags.
 * Update consumes them and clears them at the end of every frame, so each press acts at most once.
 * When the game state holds an interaction handler, Focus presses go to it and no raycast is made.
 * Otherwise a forward ray picks an IPelnovanInteractable within its radius, or falls back to the
 * older Interactable type, whose messages are closed through Message.
 */
using UnityEngine;
using Pelnovan;

namespace mango
{
public class MouseLook : MonoBehaviour
{
    public float Sensitivity = 75f;

    public float Sensitivity2 = 75f;

    public float mouseRotateSpeed = 25f;

    public float joystickRotateSpeed = 130f;

    public Transform playerBody;

    public LazerBeam LazerBeam;

    private float xRotation = 0f;

    public static bool lookEnabled = true;
    public static bool rotateEnabled = true;

    PlayerControls controls;

    Vector2 m_Rotation;

    /// <summary>
    /// Latched by the input callbacks and cleared at the end of every Update.
    /// </summary>
    bool inspected;
    bool interacted;

    /// <summary>
    /// The legacy Interactable last focused or used. It is static, so all instances share it.
    /// </summary>
    static Interactable inter = null;

    Settings settings;
    Message messaging;

    /// <summary>
    /// The IPelnovanInteractable currently looked at, or null. It is public and static, so all
    /// instances share it.
    /// </summary>
    public static IPelnovanInteractable ii2LookAt = null;

    /// <summary>
    /// Unity calls Awake before OnEnable, so the controls exist by the time their actions are
    /// enabled.
    /// </summary>
    void Awake()
    {
        controls = new PlayerControls();
        controls.Gameplay.Focus.started += ctx => DoFocus();
        controls.Gameplay.Focus.canceled += ctx => DoUnFocus();
        controls.Gameplay.Interact.started += ctx => DoInteract();
    }

    private void OnEnable()
    {
        controls.Gameplay.Look.Enable();
        controls.Gameplay.Focus.Enable();
        controls.Gameplay.Interact.Enable();
    }

    void Start()
    {
        settings = GameObject.Find("SettingsMenu").GetComponent<Settings>();
        messaging = GameObject.Find("MessageText").GetComponent<Message>();
        // Static fields keep their value across instances, so the look target is cleared here.
        ii2LookAt = null;
    }

    private void DoFocus()
    {
        inspected = true;
    }

    /// <summary>
    /// Runs when Focus is released; it hides the laser that Update turns on for a Focus press that
    /// found nothing.
    /// </summary>
    public void DoUnFocus()
    {
        LazerBeam?.gameObject.SetActive(false);
    }

    private void DoInteract()
    {
        interacted = true;
    }
    
    void Update()
    {

        // Looking needs both the static flag and the current game state to allow it.
        if (lookEnabled && State.Env.CanLook)
        {
            if (rotateEnabled && State.Env.CanRotate)
            {
                float moveX = controls.Gameplay.Look.ReadValue<Vector2>().x;
                float moveY = controls.Gameplay.Look.ReadValue<Vector2>().y;

                // Yaw turns the player body. Unscaled delta time keeps looking working even when
                // the time scale is zero.
                playerBody.Rotate(Vector3.up * moveX * 2f * Time.unscaledDeltaTime * settings.data.mouseSensitivity);
                // Pitch is accumulated on this transform and clamped to plus or minus 90 degrees.
                // Example: moveY 10, delta 0.016 and sensitivity 1 lower xRotation by 0.32
                // degrees.
                xRotation -= moveY * 2f * Time.unscaledDeltaTime * settings.data.mouseSensitivity;
                xRotation = Mathf.Clamp(xRotation, -90f, 90f);
                transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);

            }

            // new Interacable type
            if (State.Env.OnInteraction != null)
            {
                if (inspected)
                {
                    // The handler is cleared before it runs, and only the delegate it returns is
                    // reinstalled. A handler that returns null therefore removes itself, while one
                    // that returns itself stays for the next press.
                    var env = State.Env;
                    var handler = env.OnInteraction;
                    env.OnInteraction = null;
                    var next = handler();
                    if (next != null)
                        env.OnInteraction = next;
                }
            }
            else
            {
                bool foundInteractable = false;
                RaycastHit hit;
                Vector3 fwd = transform.TransformDirection(Vector3.forward);
                // Only colliders within 50 units straight ahead are considered.
                bool cast = Physics.Raycast(transform.position, fwd, out hit, 50);

                if (cast)
                {
                    // A Pelnovan target counts only within its own InteractionRadious; one beyond
                    // that falls to the else branch like a miss.
                    if (hit.collider.gameObject.TryGetComponent(out IPelnovanInteractable ipi) && ipi.InteractionRadious >= hit.distance)
                    {
                        // LookAway and LookAt fire only when the target changes, not every frame.
                        if (!ReferenceEquals(ii2LookAt, ipi))
                        {
                            ii2LookAt?.LookAway();
                            ii2LookAt = ipi;
                            ii2LookAt.LookAt();
                        }
                        // Focus takes precedence when both presses arrive in the same frame.
                        if (inspected)
                        {
                            foundInteractable = true;
                            ipi.Focused();
                        } else if (interacted)
                        {
                            ipi.Interact();
                        }
                    } else
                    {
                        // Leaving a Pelnovan target only clears it; presses made in that same
                        // frame are not passed to the older Interactable type.
                        if (ii2LookAt != null)
                        {
                            ii2LookAt.LookAway();
                            ii2LookAt = null;
                        }
                        else if (inspected)
                        {
                            // old Interactable type
                            if (cast && hit.collider.gameObject.TryGetComponent(out Interactable newInter))
                                {
                                    // A legacy target that is out of range is ignored, and inter
                                    // keeps its previous value.
                                    if (newInter.InteractionRadious >= hit.distance)
                                    {
                                        // Closes the previous target's message before focusing the
                                        // new target.
                                        if (inter != null)
                                            messaging.Unfocused(inter);
                                        inter = newInter;
                                        inter.Focused();
                                        foundInteractable = true;
                                    }
                                } else if (inter != null)
                                {
                                    if (inter != null)
                                        messaging.Unfocused(inter);
                                    // Focusing on nothing also closes whatever message is open,
                                    // whoever owns it.
                                    messaging.Unfocused(null);
                                    inter = null;
                                }
                        } else if (interacted)
                        {
                            if (cast && hit.collider.gameObject.TryGetComponent(out Interactable newInter))
                            {
                                if (newInter.InteractionRadious >= hit.distance)
                                {
                                    if (inter != null)
                                        messaging.Unfocused(inter);
                                    inter = newInter;
                                    inter.Interact();
                                }
                            } else if (inter != null)
                            {
                                if (inter != null)
                                    messaging.Unfocused(inter);
                                inter = null;
                            }
                        }
                    }
                }
                else if (ii2LookAt != null)
                {
                    // Nothing hit also counts as a change of target.
                    ii2LookAt.LookAway();
                    ii2LookAt = null;
                }
                // A Focus press that focused nothing turns the laser on.
                if (inspected && !foundInteractable)
                {
                    LazerBeam?.gameObject.SetActive(true);
                }
            }
            
        }

        // Cleared every frame even when looking is disabled, so presses made while it is off are
        // dropped.
        inspected = false;
        interacted = false;

        // Runs every frame, whether or not looking is enabled.
        LazerBeam?.RenderLaser();

    }
}
}
