using UnityEngine;

namespace Cars.Camera
{
    /// <summary>
    /// While enabled, holds the scene's camera at the skeleton's offset from the car, looking at
    /// the car.
    /// </summary>
    public class CarCamera : CarMonoBehaviour
    {
        private void Update()
        {
            Transform cameraTransform = CameraController.get.transform;
            Vector3 carPosition = this.transform.position;
            cameraTransform.position = carPosition + this.skeletonConfig.startingPositionOffset;
            Vector3 lookAtPosition = carPosition + this.skeletonConfig.startingPositionLookAtOffset;
            cameraTransform.rotation = Quaternion.LookRotation(lookAtPosition - cameraTransform.position);
        }
    }
}
