/*
 * A serializable camera effect config class with no fields.
 */
namespace Cars.Camera
{
    [System.Serializable]
    public class SpeedShakeEffectConfig
    {
    }
}
