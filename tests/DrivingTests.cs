/*
 * Plays level 1 with each steering mode and checks how throttle, brake, keys, touch and tilt set
 * the car's torques, steer angle, gears and engine sound.
 */
using System.Linq;
using Cars;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DrivingTests : SceneTest
    {
        /// <summary>
        /// steeringToggle names the toggle tapped on the control settings; it is Wheel unless a
        /// test picks Buttons or Gyro.
        /// </summary>
        private static Car Drive(string steeringToggle = "Wheel")
        {
            // The first rules screen opens the control settings, where the player picks the steering.
            Play("tap Play", "tap LevelButton:1", "tap " + steeringToggle, "tap Return", "tap Start");
            // Single throws unless exactly one car has player input enabled, which picks the
            // player's car out of any others in the level.
            return Object.FindObjectsOfType<Car>().Single(c => c.playerInput.enabled);
        }

        [Fact]
        public void GoDrivesCarFromItsPlaceUpGearsWithEngineSoundAndDrag()
        {
            var car = Drive();
            Assert.True(car.transform.position == new Vector3(0f, 0.6f, -10f));
            // Holding Go for 160 frames is expected to reach gear index 1 with an engine pitch
            // between 0.6 and 0.7.
            Play("hold Go", "frames 160", "release Go");
            var speed = car.body.velocity.z;
            Assert.Equal(1, car.gears.currentGearIndex);
            var engine = car.GetComponent<AudioSource>();
            Assert.Equal((true, "Player car"), (engine.isPlaying && engine.pitch is > 0.6f and < 0.7f, engine.outputAudioMixerGroup.name));
            Play("frames 50");
            // Coasting for 50 frames with nothing held should lose between 0.01 and 0.03 of
            // forward speed to drag.
            Assert.InRange(speed - car.body.velocity.z, 0.01f, 0.03f);
            Play("hold Brake", "frames 15");
            Assert.Equal(0, car.gears.currentGearIndex);
        }

        [Fact]
        public void KeysThrottleSteerLessWhenFastBrakeAgainstMotionAndReverse()
        {
            var car = Drive();
            var wheels = car.wheels;
            var config = car.carConfig;
            Play("axis Horizontal 1");
            // At rest, full key steering gives the maximum angle; after 50 frames of throttle the
            // angle is expected to be at least half a degree below it.
            Assert.Equal(config.maxSteerAngle, wheels.steerAngle);
            Play("axis Vertical 1", "frames 50");
            Assert.InRange(wheels.steerAngle, 1f, config.maxSteerAngle - 0.5f);
            // Only the back wheels take motor torque: base power times the current gear's
            // multiplier.
            Assert.Equal(config.baseMotorPower * car.gears.currentGearMotorMultiplier, wheels.backLeft.motorTorque);
            Assert.Equal(0f, wheels.frontLeft.motorTorque);
            Play("axis Vertical 0", "hold Go", "hold Brake");
            // Holding Go and Brake together brakes first. After 20 frames the car reverses at half
            // power, so a base power of 100 gives -50, with no brake torque.
            Assert.Equal((0f, config.baseBrakesPower), (wheels.motorTorque, wheels.brakeTorque));
            Play("frames 20");
            Assert.Equal((-0.5f * config.baseMotorPower, 0f), (wheels.motorTorque, wheels.brakeTorque));
            Play("release Brake");
            // Releasing Brake while Go is still held and the car moves backwards brakes again;
            // releasing both leaves no torque.
            Assert.Equal((0f, config.baseBrakesPower), (wheels.motorTorque, wheels.brakeTorque));
            Play("release Go");
            Assert.Equal((0f, 0f), (wheels.motorTorque, wheels.brakeTorque));
        }

        [Fact]
        public void WheelFollowsTheFingerThenEasesBackToTheKeys()
        {
            var car = Drive();
            var max = car.carConfig.maxSteerAngle;
            Play("axis Horizontal 1", "hold Go", "hold SteeringWheelArea 200 300", "move SteeringWheelArea 100 200", "frames 20");
            // Dragging from (200, 300) to (100, 200) is expected to steer to half the maximum
            // angle to the left, overriding the right key.
            Assert.Equal(-max / 2f, car.wheels.steerAngle, 0);
            Play("release SteeringWheelArea", "frames 10");
            // After release the angle eases back toward the key's full right: it is still left of
            // -1 after 10 frames and at least 25 after 40 more.
            Assert.InRange(car.wheels.steerAngle, -max / 4f, -1f);
            Play("frames 40");
            Assert.InRange(car.wheels.steerAngle, 25f, max);
        }

        [Fact]
        public void ButtonsRampSteeringToTheirSideAndBack()
        {
            var car = Drive("Buttons");
            Assert.DoesNotContain("SteeringWheelArea", Program.Describe());
            var max = car.carConfig.maxSteerAngle;
            Play("hold SteerRight", "frames 19");
            // Holding SteerRight for 19 frames ramps to 30% of the maximum. Later, holding both
            // buttons reaches 98.5%, and 33 frames after release the angle is back to 0.
            Assert.Equal(0.3f * max, car.wheels.steerAngle, 3);
            Play("frames 60", "hold SteerLeft");
            Assert.Equal(0.985f * max, car.wheels.steerAngle, 3);
            Play("release SteerLeft", "release SteerRight", "frames 33");
            Assert.Equal(0f, car.wheels.steerAngle);
        }

        [Fact]
        public void GyroSteersByTheTilt()
        {
            var car = Drive("Gyro");
            Assert.DoesNotContain("Steer", Program.Describe());
            Play("tilt -0.5");
            // A tilt of -0.5 maps to half the maximum angle to the left.
            Assert.Equal(-car.carConfig.maxSteerAngle / 2f, car.wheels.steerAngle);
        }
    }
}
