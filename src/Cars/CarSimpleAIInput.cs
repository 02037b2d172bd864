using UnityEngine;

namespace Cars
{
    /// <summary>
    /// Drives an NPC car toward targetVelocity (m/s), steering along steeringCurve.
    /// </summary>
    public class CarSimpleAIInput : CarInput
    {
        public float targetVelocity;
        /// <summary>
        /// Steering input over the seconds since this component started; none by default.
        /// </summary>
        public AnimationCurve steeringCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
        /// <summary>
        /// Brake input (0..1) used when standing still or above targetVelocity.
        /// </summary>
        public float brakesPower;

        private float startTime;

        protected override void Start()
        {
            this.startTime = Time.time;
        }

        private void Update()
        {
            // Nothing drives the car while its wheels are off: exploded or falling into a hole.
            if (!this.car.wheels.enabled)
            {
                return;
            }
            this.PrepareToChangeValues();
            float forwardSpeed = Vector3.Dot(this.car.body.velocity, this.car.transform.forward);
            if (this.targetVelocity <= 0f)
            {
                // Braking directly, because negative input at a standstill would reverse.
                this.car.wheels.brakeTorque = this.brakesPower * this.carConfig.baseBrakesPower;
            }
            else if (forwardSpeed < this.targetVelocity)
            {
                this.ApplyThrottleOrBrake(1f);
            }
            else
            {
                this.ApplyThrottleOrBrake(-this.brakesPower);
            }
            this.ApplySteeringAngle(this.steeringCurve.Evaluate(Time.time - this.startTime));
        }
    }
}
