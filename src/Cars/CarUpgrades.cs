/*
 * A car component that adds no members of its own.
 */
namespace Cars
{
    public class CarUpgrades : CarMonoBehaviour
    {
    }
}
