namespace Cars.Upgrades
{
    /// <summary>
    /// Upgrade levels of a car: the physical ones (0..7) and the visual ones shown as pills.
    /// </summary>
    [System.Serializable]
    public class UpgradesConfig
    {
        public int brakes;
        public int controlability;
        public int durability;
        public int speed;

        public int visualBrakes;
        public int visualControlability;
        public int visualDurability;
        public int visualSpeed;
    }
}
