/*
 * Pushes the coin popups onto the state machine and checks their text, the coins they add, and
 * which state each tap leaves current.
 */
using Common.Managers;
using Example;
using Gameplay;
using States;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CoinPopupsTests : SceneTest
    {
        private static StateMachineManager States => Manager.Get<StateMachineManager>();

        [Fact]
        public void AddCoinsShowsItsRewardsAndWatchAddsTheCoinsAndPopsIt()
        {
            // The first visit sets noCoinsHeader and expects the NO COINS! title; the second
            // expects GET COINS!. Coins build up across visits, 50 and then 100.
            for (int visit = 0; visit < 2; visit++)
            {
                States.PushState<AddCoinsState>(new AddCoinsStateStartParameter { noCoinsHeader = visit == 0 });
                Host.Frame();

                Assert.EndsWith("AddCoins: Title \"" + (visit == 0 ? "NO" : "GET") + " COINS!\"  Description1 \"Watch a short video\"  Description2 \"and get coins\"  [Watch +50]", Program.Describe());
                // The install price text is expected to read +100 on both visits, whatever the
                // header.
                Assert.Equal("+100", States.GetConnector<AddCoinsStateConnector>().installPriceText.text);
                Assert.Equal(new Vector2(0f, -35f), Program.Find("Description2").GetComponent<RectTransform>().anchoredPosition);

                Play("tap Watch");
                Assert.Equal(50 * (visit + 1), PlayerData.coins);
                Assert.True(States.IsCurrentStateA<TitleState>());
                Assert.False(States.GetConnector<AddCoinsStateConnector>().waitingOverlayGameObject.activeSelf);
            }
        }

        [Fact]
        public void DidYouKnowButtonAddsTheCoinsAndReturnPopsIt()
        {
            Play("tap Play");
            // The popup is pushed over the level chooser, so GetCoins and Back each return to the
            // chooser.
            States.PushState<DidYouKnowPopupState>();
            Play("tap GetCoins");
            Assert.Equal(50, PlayerData.coins);
            Assert.True(States.IsCurrentStateA<ChooseLevelState>());

            States.PushState<DidYouKnowPopupState>();
            Play("tap Back");
            Assert.True(States.IsCurrentStateA<ChooseLevelState>());
            Assert.Contains("[Settings]", Program.Describe());
        }

        [Fact]
        public void AddCoinsReturnPopsOnlyWhileItIsTheCurrentState()
        {
            States.PushState<AddCoinsState>(new AddCoinsStateStartParameter());
            // With the did-you-know popup on top, tapping Watch on the coins popup still pays 50
            // but leaves the top state in place; each Back then pops one state.
            States.PushState<DidYouKnowPopupState>();
            Play("tap Watch");
            Assert.Equal(50, PlayerData.coins);
            Assert.True(States.IsCurrentStateA<DidYouKnowPopupState>());

            Play("tap Back");
            Assert.True(States.IsCurrentStateA<AddCoinsState>());
            Play("tap Back");
            Assert.True(States.IsCurrentStateA<TitleState>());
        }
    }
}
