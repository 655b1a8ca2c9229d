// Stand-in for the car-controller kit's RCCCarControllerV2: holds the wheels and engine settings
// that the game reads; there is no wheel simulation behind it.
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RCCCarControllerV2 : MonoBehaviour
{
    public enum WheelType
    {
        FWD,
        RWD,
        AWD
    }

    public WheelCollider FrontLeftWheelCollider;
    public WheelCollider FrontRightWheelCollider;
    public WheelCollider RearLeftWheelCollider;
    public WheelCollider RearRightWheelCollider;

    public Transform FrontLeftWheelTransform;
    public Transform FrontRightWheelTransform;
    public Transform RearLeftWheelTransform;
    public Transform RearRightWheelTransform;

    public Transform COM;
    public WheelType _wheelTypeChoise = WheelType.RWD;
    public float engineTorque = 1500;
    public float brake = 2500;
    public bool engineRunning;

    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }
}
