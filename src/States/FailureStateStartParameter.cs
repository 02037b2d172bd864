/*
 * Carries the rules, the player car, a ranking-play flag and a lose description into a failure
 * state.
 */
using Common.Managers;
using Common.Managers.States;
using Gameplay;

namespace States
{
    public class FailureStateStartParameter : StartParameter
    {
        public Rules rules;
        public Cars.Car playerCar;
        public bool rankingPlay;
        public string loseDescription;
    }
}
