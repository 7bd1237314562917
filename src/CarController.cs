/*
 * Drives a wheel-collider car each physics step. It reads the brake key and a move vector, and
 * turns the vector into front-wheel motor torque and a steering angle. The same brake torque goes
 * to all four wheels. The Gameplay input map is enabled only while this component is enabled.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{

    private const string HORIZONTAL = "Horizontal";
    private const string VERTICAL = "Vertical";

    private float horizontalInput;
    private float verticalInput;
    private float currentSteerAngle;
    private float currentbreakForce;
    private bool isBreaking;

    /// <summary>
    /// These are set in the Inspector. motorForce scales the torque factor, maxSteerAngle scales
    /// the steering factor, and breakForce is applied unchanged while braking.
    /// </summary>
    [SerializeField] private float motorForce, breakForce, maxSteerAngle;

    [SerializeField] private float torqueMultiplier = 20;

    [SerializeField] private WheelCollider frontLeftWheelCollider, frontRightWheelCollider;
    [SerializeField] private WheelCollider rearLeftWheelCollider, rearRightWheelCollider;

    [SerializeField] private Transform frontLeftWheelTransform, frontRightWheeTransform;
    [SerializeField] private Transform rearLeftWheelTransform, rearRightWheelTransform;

    private PlayerControls playerControls;

    private void Awake()
    {
        // This is created in Awake because OnEnable runs after Awake and needs this object to
        // enable the Gameplay map.
        playerControls = new PlayerControls();
    }

    private void FixedUpdate()
    {
        // Input is read first, so motor and steering both use this step's values.
        GetInput();
        HandleMotor();
        HandleSteering();
    }

    private void GetInput()
    {
        isBreaking = Input.GetKey(KeyCode.Space);

        Vector2 inputVector = playerControls.Gameplay.Move.ReadValue<Vector2>();

        // Inside FixedUpdate, Time.deltaTime is the fixed step. With a step of 0.02 and the
        // default multiplier of 20, full forward gives 0.4, which HandleMotor multiplies by
        // motorForce.
        verticalInput = inputVector.y * Time.deltaTime * torqueMultiplier;
        // Full right with a 0.02 step gives 1 × 0.02 × 45 = 0.9, so the wheels turn to 90% of
        // maxSteerAngle.
        horizontalInput = inputVector.x * Time.deltaTime * 45f;
    }

    /// <summary>
    /// Only the two front colliders receive motor torque. Brake torque is breakForce while Space is
    /// held and zero otherwise.
    /// </summary>
    private void HandleMotor()
    {
        //applying torque to the two wheel collider so animation is created and the car moves
        frontLeftWheelCollider.motorTorque = verticalInput * motorForce;
        frontRightWheelCollider.motorTorque = verticalInput * motorForce;

        currentbreakForce = isBreaking ? breakForce : 0f;

        ApplyBreaking();
    }

    private void ApplyBreaking()
    {
        // Every wheel gets the same value, so releasing Space clears braking on all four.
        frontRightWheelCollider.brakeTorque = currentbreakForce;
        frontLeftWheelCollider.brakeTorque = currentbreakForce;
        rearLeftWheelCollider.brakeTorque = currentbreakForce;
        rearRightWheelCollider.brakeTorque = currentbreakForce;
    }

    private void HandleSteering()
    {
        //set current steer angle to receive max steer angle of our car multiplied by our horizontal input from the player
        currentSteerAngle = maxSteerAngle * horizontalInput;
        //set it so our wheel colliders can steer the car
        frontLeftWheelCollider.steerAngle = currentSteerAngle;
        frontRightWheelCollider.steerAngle = currentSteerAngle;
    }

    private void OnEnable()
    {
        playerControls.Gameplay.Enable();
    }

    private void OnDisable()
    {
        playerControls.Gameplay.Disable();
    }
}
