namespace Gameplay
{
    /// <summary>
    /// The rules of a level being played.
    /// </summary>
    public class Rules
    {
        public float secondsLeftForSuccessStateAndRankings;
    }
}
