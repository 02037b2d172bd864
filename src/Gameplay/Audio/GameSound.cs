/*
 * The game sounds whose clips ClipsManager looks up.
 */
namespace Gameplay.Audio
{
    public enum GameSound
    {
        CAR_ENGINE,
        CITY_TRAFFIC
    }
}
