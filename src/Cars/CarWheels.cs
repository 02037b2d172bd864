/*
 * Drives a car's four wheel colliders and keeps the visual wheel renderers moving with them. The
 * motor torque goes to the front or back pair depending on the car config's accelerationType.
 * Braking sets all four wheels to the same value, and steering turns only the front pair. Each
 * frame, Update moves every visual wheel to its collider's position and turns the front ones by
 * the steer angle. This only works after InitWithVisualisationRenderers has supplied the
 * renderers; until then, Update does nothing.
 */
using UnityEngine;

namespace Cars
{
    /// <summary>
    /// The four wheel colliders of the skeleton and the visual wheels that follow them.
    /// </summary>
    public class CarWheels : CarMonoBehaviour
    {
        public enum AccelerationType
        {
            FRONT_WHEELS,
            BACK_WHEELS
        }

        public WheelCollider frontLeft;
        public WheelCollider frontRight;
        public WheelCollider backLeft;
        public WheelCollider backRight;

        /// <summary>
        /// All four stay null until InitWithVisualisationRenderers is called. Each of them is
        /// skipped while it is null.
        /// </summary>
        private Renderer visualisationBackLeft;
        private Renderer visualisationBackRight;
        private Renderer visualisationFrontLeft;
        private Renderer visualisationFrontRight;

        /// <summary>
        /// Holds the last value set through motorTorque, so the getter does not read it back from a
        /// collider.
        /// </summary>
        private float currentMotorTorque;

        private bool frontWheelsDriven
        {
            get
            {
                // The config is read on every call. Any value other than FRONT_WHEELS counts as
                // back-wheel drive.
                return this.carConfig.accelerationType == AccelerationType.FRONT_WHEELS;
            }
        }

        /// <summary>
        /// Only the driven pair gets the torque; the other pair gets 0.
        /// </summary>
        public float motorTorque
        {
            get
            {
                return this.currentMotorTorque;
            }
            set
            {
                this.currentMotorTorque = value;
                // For example, with back-wheel drive, setting 200 gives the back pair 200 and the
                // front pair 0.
                float frontTorque = this.frontWheelsDriven ? value : 0f;
                float backTorque = this.frontWheelsDriven ? 0f : value;
                this.frontLeft.motorTorque = frontTorque;
                this.frontRight.motorTorque = frontTorque;
                this.backLeft.motorTorque = backTorque;
                this.backRight.motorTorque = backTorque;
            }
        }

        public float brakeTorque
        {
            get
            {
                // The setter always writes the same value to all four wheels, so reading frontLeft
                // alone stands for all of them.
                return this.frontLeft.brakeTorque;
            }
            set
            {
                this.frontLeft.brakeTorque = value;
                this.frontRight.brakeTorque = value;
                this.backLeft.brakeTorque = value;
                this.backRight.brakeTorque = value;
            }
        }

        public float steerAngle
        {
            get
            {
                return this.frontLeft.steerAngle;
            }
            set
            {
                // Only the front pair steers. The back wheels keep whatever steer angle they
                // already had.
                this.frontLeft.steerAngle = value;
                this.frontRight.steerAngle = value;
            }
        }

        /// <summary>
        /// Average rpm of the driven pair.
        /// </summary>
        public float rpm
        {
            get
            {
                if (this.frontWheelsDriven)
                {
                    // For example, front wheels at 100 and 120 rpm give 110.
                    return (this.frontLeft.rpm + this.frontRight.rpm) / 2f;
                }
                return (this.backLeft.rpm + this.backRight.rpm) / 2f;
            }
        }

        /// <summary>
        /// BL and BR are the back wheels, RL and RR the front ones (see Skeleton's naming).
        /// </summary>
        public void InitWithVisualisationRenderers(Renderer backLeftRenderer, Renderer backRightRenderer, Renderer frontLeftRenderer, Renderer frontRightRenderer)
        {
            // The renderers map as follows: BL to back left, BR to back right, RL to front left,
            // RR to front right.
            this.visualisationBackLeft = backLeftRenderer;
            this.visualisationBackRight = backRightRenderer;
            this.visualisationFrontLeft = frontLeftRenderer;
            this.visualisationFrontRight = frontRightRenderer;
        }

        private void Update()
        {
            this.FollowCollider(this.visualisationBackLeft, this.backLeft, 0f);
            this.FollowCollider(this.visualisationBackRight, this.backRight, 0f);
            // The back wheels never turn. The front wheels turn by the collider's current steer
            // angle.
            this.FollowCollider(this.visualisationFrontLeft, this.frontLeft, this.steerAngle);
            this.FollowCollider(this.visualisationFrontRight, this.frontRight, this.steerAngle);
        }

        private void FollowCollider(Renderer visualisation, WheelCollider wheel, float steer)
        {
            if (visualisation == null)
            {
                return;
            }
            // Position comes from the collider's transform. Rotation comes from the car body plus
            // the steer angle about the y axis.
            visualisation.transform.position = wheel.transform.position;
            visualisation.transform.rotation = this.transform.rotation * Quaternion.Euler(0f, steer, 0f);
        }

        /// <summary>
        /// Scatters the visual wheels, as if they flew off in an explosion.
        /// </summary>
        public void ApplyRandomRotationsToVisualisations()
        {
            // Update rewrites every wheel's rotation each frame. The scattered rotations last only
            // while this component is disabled.
            this.ApplyRandomRotation(this.visualisationBackLeft);
            this.ApplyRandomRotation(this.visualisationBackRight);
            this.ApplyRandomRotation(this.visualisationFrontLeft);
            this.ApplyRandomRotation(this.visualisationFrontRight);
        }

        private void ApplyRandomRotation(Renderer visualisation)
        {
            if (visualisation == null)
            {
                return;
            }
            // Each axis gets its own random angle between 0 and 360 degrees.
            visualisation.transform.rotation = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        }
    }
}
