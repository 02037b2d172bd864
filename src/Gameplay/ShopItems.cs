namespace Gameplay
{
    /// <summary>
    /// Shop ids of the cars (1-based) and of their upgrade levels.
    /// </summary>
    public static class ShopItems
    {
        public static string GetIdForCar(int carNo)
        {
            return "car" + carNo;
        }

        public static string GetIdForUpgrade(int carNo, string upgradeName, int level)
        {
            return GetIdForCar(carNo) + "." + upgradeName + "." + level;
        }
    }
}
