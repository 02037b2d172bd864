/*
 * Reports through allWheelsGrounded whether all four of the car's wheel colliders are touching the
 * ground.
 */
namespace Cars
{
    public class CarSlipEffects : CarMonoBehaviour
    {
        public bool allWheelsGrounded
        {
            get
            {
                CarWheels wheels = this.car.wheels;
                // This is true only when all four are grounded. One wheel in the air makes it
                // false.
                return wheels.frontLeft.isGrounded && wheels.frontRight.isGrounded && wheels.backLeft.isGrounded && wheels.backRight.isGrounded;
            }
        }
    }
}
