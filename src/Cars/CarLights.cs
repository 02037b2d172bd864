using UnityEngine;

namespace Cars
{
    public class CarLights : CarMonoBehaviour
    {
        private Vector3 flarePositionBackLeft;
        private Vector3 flarePositionBackRight;
        private Vector3 flarePositionFrontLeft;
        private Vector3 flarePositionFrontRight;

        public Color frontFlaresColor { get; private set; }
        public Color backFlaresColor { get; private set; }

        protected override void Start()
        {
            this.PrepareMaterials();
        }

        /// <summary>
        /// BL and BR are the back flares, RL and RR the front ones (see Skeleton's naming).
        /// </summary>
        public void AssignFlaresPositions(Vector3 backLeft, Vector3 backRight, Vector3 frontLeft, Vector3 frontRight)
        {
            this.flarePositionBackLeft = backLeft;
            this.flarePositionBackRight = backRight;
            this.flarePositionFrontLeft = frontLeft;
            this.flarePositionFrontRight = frontRight;
        }

        /// <summary>
        /// Without driving lights both pairs of flares are black.
        /// </summary>
        public void PrepareMaterials()
        {
            this.frontFlaresColor = this.carConfig.hasDrivingLights ? this.skeletonConfig.frontColorStatic : Color.black;
            this.backFlaresColor = this.carConfig.hasDrivingLights ? this.skeletonConfig.backColorStatic : Color.black;
        }
    }
}
