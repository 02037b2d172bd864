using UnityEngine;

namespace Cars
{
    /// <summary>
    /// Base of the car's components: gives the Car on the same object and its two configs.
    /// </summary>
    public class CarMonoBehaviour : MonoBehaviour
    {
        private Car foundCar;

        public Car car
        {
            get
            {
                if (this.foundCar == null)
                {
                    this.foundCar = GetComponent<Car>();
                }
                return this.foundCar;
            }
        }

        public CarCommonConfig skeletonConfig
        {
            get
            {
                return this.car.skeletonConfig;
            }
        }

        public CarInstanceConfig carConfig
        {
            get
            {
                return this.car.carConfig;
            }
        }

        protected virtual void Start()
        {
        }
    }
}
