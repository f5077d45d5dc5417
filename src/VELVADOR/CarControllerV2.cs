using UnityEngine;

namespace VELVADOR
{
    // Reads the player's inputs from the steering wheel and the joystick, and the car's speed.
    public class CarControllerV2 : MonoBehaviour
    {
        public Steering steering;
        public Joystick joystick;

        public float steerInput, motorInput;

        // km/h
        public float Speed
        {
            get { return rigidbody.velocity.magnitude * 3.6f; }
        }

        void Update()
        {
            // Turning the wheel left (a positive angle) leans left.
            steerInput = -steering.GetAngle() / steering.maximumAngle;
            motorInput = joystick.JoystickNormals.y;
        }
    }
}
