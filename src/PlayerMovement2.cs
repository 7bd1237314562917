/*
 * Moves a first-person CharacterController each frame from the Gameplay Move input, scaling speed
 * by an eased sprint factor, a backwards penalty and an acceleration curve from a
 * MovementCurveData resource. When input stops, the last moving step is replayed, scaled by a
 * deceleration curve, so the player glides to a stop. Gravity builds vertical velocity separately.
 * Landing faster than the threshold plays a thud clip picked by the ground tag.
 */
using UnityEngine;

public class PlayerMovement2 : MonoBehaviour
{
    [System.Obsolete("This is an obsolete method")]
    private AnimationCurve movementAccelCurve = new AnimationCurve(new Keyframe(0, 0, 0, 5), new Keyframe(0.5f, 1));
    [System.Obsolete("This is an obsolete method")]
    private AnimationCurve movementDecelCurve = new AnimationCurve(new Keyframe(0, 1, 0, -10), new Keyframe(0.2f, 0));
    public float speed = 16f;
    public float gravity = 9.81f;
    public float groundDistance = 0.4f;
    public float fallThudThreshold = 5;

    private float sprintMultiplyer = 2.5f;
    public static bool canMove = true;

    public CharacterController controller;

    private const float movementDeadzoneThreshold = 0.01f;
    private const float backwardsMovementMod = .7f;
    private float movementAccelTimer = 0;
    private float movementDecelTimer = 0;
    private MovementCurveData mcd;
    private float accelModifier;
    private float decelModifier;
    private Vector3 currentMov;
    private Vector3 previousMov = Vector3.zero;

    public Transform groundCheck;
    public LayerMask groundMask;

    public Vector3 velocity;
    public AudioSource FallThud;
    public bool isFalling;
    
    private PlayerControls playerControls;
    private float appliedSprintMultiplier;
    private const float sprintInterpSpeed = .1f;
    private bool applySprintMultiplyer = false;
    private FootstepLookup footstepLookup;

    private void Awake()
    {
        playerControls = new PlayerControls();
        // Sprint is a held state: performed sets the flag and canceled clears it, and Update eases
        // the applied factor toward 2.5 or 1.
        playerControls.Gameplay.Sprint.performed += ctx => ApplySprintMultiplyer();
        playerControls.Gameplay.Sprint.canceled += ctx => CancelSprintMultiplyer();
        mcd = Resources.Load("PlayerMovementDataCurve") as MovementCurveData;
    }

    void Start()
    {
        footstepLookup = GameObject.Find("FootstepLookup").GetComponent<FootstepLookup>();
    }

    private void ApplySprintMultiplyer()
    {
        applySprintMultiplyer = true;
    }
    private void CancelSprintMultiplyer()
    {
        applySprintMultiplyer = false;
    }

    private void OnEnable()
    {
        playerControls.Gameplay.Enable();
    }

    private void OnDisable()
    {
        playerControls.Gameplay.Disable();
    }

    void Update()
    {
        
        bool isGrounded = controller.isGrounded;
        // isFalling still holds last frame's value here, so this fires only on the landing frame,
        // using the fall speed reached before the reset below.
        if (FallThud != null && isGrounded && isFalling && velocity.y < (-fallThudThreshold))
        {
            if (Physics.Raycast(controller.bounds.center, Vector3.down, out var hit, Mathf.Infinity))
            {
                var tag = hit.collider.gameObject.tag;
                if (footstepLookup.thudMap.ContainsKey(tag))
                {
                    FallThud.clip = footstepLookup.thudMap[tag];
                } else
                {
                    FallThud.clip = footstepLookup.thudMap["default"];
                }
            }
            FallThud.Play();
        }

        isFalling = !isGrounded;

        // On landing, the accumulated fall speed is replaced by a small fixed downward value
        // instead of growing without bound.
        if (isGrounded && velocity.y < 0)
            velocity.y = -2f;

        Vector2 input = playerControls.Gameplay.Move.ReadValue<Vector2>();
        var isMoving = input.x != 0 || input.y != 0;

        // The accel timer drops to 0 whenever input is inside the deadzone and otherwise grows,
        // capped at the curve's last key time. The decel timer grows only while the accel timer is
        // 0. For example, if the last accel key is at 0.5, holding input for half a second reaches
        // the end of the curve.
        movementAccelTimer = Mathf.Clamp(input.magnitude < movementDeadzoneThreshold ? 0 : movementAccelTimer + Time.deltaTime, 0, mcd.moveAccelCurve[mcd.moveAccelCurve.length - 1].time);
        movementDecelTimer = Mathf.Clamp(movementAccelTimer == 0 ? movementDecelTimer + Time.deltaTime : 0, 0, mcd.moveDecelCurve.keys[mcd.moveDecelCurve.length - 1].time);

        accelModifier = mcd.moveAccelCurve.Evaluate(movementAccelTimer);
        decelModifier = mcd.moveDecelCurve.Evaluate(movementDecelTimer);

        var playerForwards = transform.forward * input.y;
        var playerRight = transform.right * input.x;

        if (canMove && Pelnovan.State.Env.CanMove)
        {
            // Lerp by 0.1 per frame closes a tenth of the remaining gap, so easing speed depends
            // on frame rate.
            appliedSprintMultiplier = Mathf.Lerp(appliedSprintMultiplier, applySprintMultiplyer ? sprintMultiplyer : 1, sprintInterpSpeed);
            // Only negative y input gets the 0.7 factor, because Mathf.Sign returns 1 for 0. A
            // curve value of exactly 0 counts as 1 rather than stopping motion.
            currentMov = (playerForwards + playerRight).normalized
                * speed
                * appliedSprintMultiplier
                * (Mathf.Sign(input.y) == -1 ? backwardsMovementMod : 1)
                * (accelModifier != 0 ? accelModifier : 1)
                * Time.deltaTime;
            if (isMoving)
            {
                previousMov = currentMov;
            }
            // While idle, the step saved on the last moving frame is reused. It already includes
            // that frame's deltaTime.
            controller.Move(isMoving ? currentMov : previousMov * decelModifier);

            velocity.y -= gravity * Time.deltaTime;

            controller.Move(velocity * Time.deltaTime);
        }
    }
}
