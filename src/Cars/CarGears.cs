/*
 * Shifts gears automatically from wheel rpm every physics step. Gear i covers rpm from
 * gearsMaxRPMs[i-1] up to gearsMaxRPMs[i], and gear 0 has no lower limit. Below the band it drops
 * to the highest lower gear whose minimum the rpm still exceeds, or to gear 0; above the band it
 * climbs to the first higher gear whose maximum the rpm stays under, or to the last gear. The
 * motor multiplier depends only on speed, not on the selected gear.
 */
using Cars.Skeletons;
using UnityEngine;

namespace Cars
{
    [RequireComponent(typeof(CarWheels))]
    public class CarGears : CarMonoBehaviour
    {
        /// <summary>
        /// Needs at least one entry, in ascending order so the gear bands follow one another.
        /// </summary>
        public float[] gearsMaxRPMs;

        public int currentGearIndex { get; private set; }

        public float currentGearMotorMultiplier
        {
            get
            {
                // Speed is converted from m/s to km/h and divided by maxSpeed: 25 m/s is 90 km/h,
                // which with maxSpeed 180 evaluates the curve at 0.5.
                return this.skeletonConfig.motorMultiplier.Evaluate(this.car.body.velocity.magnitude * 3.6f / this.carConfig.maxSpeed);
            }
        }

        private void FixedUpdate()
        {
            this.ShiftGears();
        }

        private void ShiftGears()
        {
            float currentRPM = this.car.wheels.rpm;

            float currentGearMinRPM = this.GetMinRPMFor(this.currentGearIndex);
            float currentGearMaxRPM = this.GetMaxRPMFor(this.currentGearIndex);

            // With maxima {1000, 2000, 3000} in gear 2 and rpm 500, gear 1 fails because 500 is
            // not above 1000, so the loop ends at gear 0. In gear 0 at rpm 2500, gear 1 fails
            // because 2500 is not under 2000, so the upshift picks gear 2.
            if (currentRPM < currentGearMinRPM)
            {
                for (int i = this.currentGearIndex - 1; i >= 0; i--)
                {
                    bool isHigherThanSelectedMinRPM = currentRPM > this.GetMinRPMFor(i);
                    bool isZeroGear = i == 0;
                    if (isHigherThanSelectedMinRPM || isZeroGear)
                    {
                        this.currentGearIndex = i;
                        break;
                    }
                }
            }
            if (currentRPM > currentGearMaxRPM)
            {
                for (int i = this.currentGearIndex + 1; i < this.gearsMaxRPMs.Length; i++)
                {
                    bool isLowerThanSelectedMaxRPM = currentRPM < this.GetMaxRPMFor(i);
                    bool isLastGear = i == this.gearsMaxRPMs.Length - 1;
                    if (isLowerThanSelectedMaxRPM || isLastGear)
                    {
                        this.currentGearIndex = i;
                        break;
                    }
                }
            }
        }

        private float GetMinRPMFor(int gearIndex)
        {
            if (gearIndex == 0) { return -99999f; }
            else { return this.gearsMaxRPMs[gearIndex - 1]; }
        }

        private float GetMaxRPMFor(int gearIndex)
        {
            return this.gearsMaxRPMs[gearIndex];
        }
    }
}
