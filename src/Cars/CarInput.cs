/*
 * Base for input sources that turn one throttle or brake axis and one steering axis into wheel
 * torques and steer angle. ApplyThrottleOrBrake uses the sign of velocity along the car's forward
 * axis to decide whether a pedal accelerates, brakes or reverses, with SPEED_IDLE in m/s as the
 * speed below which braking turns into driving the other way. Derived classes call
 * PrepareToChangeValues first, because each branch sets only one torque. While the axis is zero,
 * FixedUpdate adds a small constant force against motion.
 */
using Cars.Skeletons;
using UnityEngine;
using UnityEngine.UI;

namespace Cars
{
    [RequireComponent(typeof(CarWheels))]
	public class CarInput: CarMonoBehaviour
	{
        private const float SPEED_IDLE = 1f;

        public bool notHoldingGasAndBrake { get; private set; }

        /// <summary>
        /// Clears both torques so that a branch which sets only motor or only brake torque does not
        /// leave the other one from the previous step.
        /// </summary>
        protected void PrepareToChangeValues()
        {
            this.car.wheels.motorTorque = 0f;
            this.car.wheels.brakeTorque = 0f;
        }

        private void FixedUpdate()
        {
            if (this.notHoldingGasAndBrake)
            {
                // Normalizing a zero velocity gives a zero vector, so a stopped car gets no
                // auto-brake force.
                this.car.body.AddForce(-this.car.body.velocity.normalized * this.skeletonConfig.autoBrake);
            }
        }

        protected void ApplyThrottleOrBrake(float input)
        {
            this.notHoldingGasAndBrake = input == 0f;
            // A stopped car has a dot product of zero and goes to the not-moving-forward branch,
            // where positive input drives it forward because its speed is under SPEED_IDLE.
            bool movingForward = Vector3.Dot(this.car.body.velocity, this.car.transform.forward) > 0f;
            if (movingForward)
            {
                if (input > 0f)
                {
                    this.Throttle(input);
                }
                else if (input < 0f)
                {
                    Vector3 carVelocity = this.car.body.velocity;
                    if (carVelocity.magnitude > CarInput.SPEED_IDLE)
                    {
                        this.Brake(input);
                    }
                    else
                    {
                        this.ThrottleBack(input);
                    }
                }
            }
            else
            {
                // Rolling backward at 3 m/s with input 0.5 brakes with 0.5 times baseBrakesPower;
                // at 0.5 m/s with input -1 and default multipliers, motor torque becomes -1 × 1 ×
                // 0.5 = -0.5.
                if (input > 0f)
                {
                    if (this.car.body.velocity.magnitude > CarInput.SPEED_IDLE)
                    {
                        this.Brake(-input);
                    }
                    else
                    {
                        this.Throttle(input);
                    }
                }
                else if (input < 0f)
                {
                    this.ThrottleBack(input);
                }
            }
        }

        private void Throttle(float input)
        {
            this.car.wheels.motorTorque = input * (this.carConfig.baseMotorPower * this.car.gears.currentGearMotorMultiplier);
        }

        private void ThrottleBack(float input)
        {
            this.car.wheels.motorTorque = input * this.carConfig.baseMotorPower * this.skeletonConfig.backGearMotorMultiplier;
        }

        private void Brake(float input)
        {
            this.car.wheels.brakeTorque = -input * this.carConfig.baseBrakesPower;
        }

        protected void ApplySteeringAngle(float input)
        {
            // Input 1 at 50 m/s with the default curve (0.55) and maxSteerAngle 35 gives a steer
            // angle of 19.25 degrees.
            this.car.wheels.steerAngle = input * this.skeletonConfig.steerMultiplierPerSpeed.Evaluate(this.car.body.velocity.magnitude) * this.carConfig.maxSteerAngle;
        }
    }
}
