namespace Cars.Damages
{
    public class CarDamages : CarMonoBehaviour
    {
        [System.Serializable]
        public class DamageEffectConfig
        {
        }

        private bool exploded;

        public float life { get; private set; }

        protected override void Start()
        {
            this.ConstructDamagesInfo();
        }

        /// <summary>
        /// Builds the damage state again from carConfig, so the car can explode again.
        /// </summary>
        public void ConstructDamagesInfo()
        {
            this.life = this.carConfig.lifeMultiplier - this.carConfig.startingDamages;
            this.exploded = false;
        }

        /// <summary>
        /// Only the first call after ConstructDamagesInfo runs the explosion.
        /// </summary>
        public void Explode()
        {
            if (this.exploded)
            {
                return;
            }
            this.exploded = true;
            this.car.ExplodeEffect();
        }
    }
}
