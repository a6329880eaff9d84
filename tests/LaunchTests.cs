/*
 * Checks launching a film. Launch saves level 1 and a film count, starts the game, gives studio 0
 * the first genre and talent with one progress step, and pushes LaunchingPresenter as a pop-up.
 * The film's 20 coin and 20 exp wait under temp keys until claimBtn pays them and resets the
 * studio.
 */
using Belvovia;
using Belvovia.PopUp;
using Example;
using Xunit;

namespace Game.Tests
{
    public class LaunchTests : GameTest
    {
        Studio Launch(string filmsMade)
        {
            Saved("player/directorLevel", "1");
            Saved("player/moviecount", filmsMade);
            Start();
            Studio studio = SelectStudioPresenter.Instance.studios[0];
            studio.genre.Value = Database.Genre[0];
            studio.featuring.Value = new[] { TalentTablePresenter.Instance.talents[0] };
            StudioPresenter.Instance.ProgressCount.Value = 1;
            FSM.Instance.PushState(LaunchingPresenter.Instance, TransitionType.PopUp, studio);
            return studio;
        }

        [Fact]
        public void AFinishedFilmIsStagedThenPaidWhenClaimed()
        {
            Studio studio = Launch("0");
            Assert.Equal(20, Persistence.LoadFromString<double>("temp/coin"));
            Assert.Equal(20, Persistence.LoadFromString<double>("temp/exp"));
            Assert.Equal("Action", LaunchingPresenter.Instance.defaultThings.title.text);
            Assert.Equal("+20", LaunchingPresenter.Instance.view.income.text);

            Click("view/shareBtn");
            Assert.Equal("ButtonClick", SoundEffect.Instance.source.clip.name);
            Click("view/skipBtn");
            // Skipping jumps the animation to its Launched state and hides the skip button.
            Assert.Equal("Launched", LaunchingPresenter.Instance.view.anim.state);
            Assert.False(LaunchingPresenter.Instance.view.skipBtn.gameObject.activeSelf);

            // Claiming returns to building 1, moves the temp coin and exp into the balances,
            // clears the cast and the progress count, and counts the film.
            Click("view/claimBtn");
            Assert.Equal(1, FSM.Instance.buildingNumber.Value);
            Assert.False(LaunchingPresenter.Instance.view.gameObject.activeSelf);
            Assert.Equal(20, Player.coin.Value);
            Assert.Equal(20, Player.exp.Value);
            Assert.Empty(studio.featuring.Value);
            Assert.Equal(0, StudioPresenter.Instance.ProgressCount.Value);
            Assert.False(Persistence.Exists("temp/coin"));
            Assert.False(Persistence.Exists("temp/exp"));
            Assert.Equal(1, Player.movieCount.Value);
        }

        [Theory]
        [InlineData("4", true)]
        [InlineData("5", false)]
        [InlineData("24", false)]
        public void RatingIsAskedOnEveryFifthFilmUpToTwenty(string filmsMade, bool asked)
        {
            Launch(filmsMade);
            Click("view/claimBtn");
            GameScene.Wait(0.2);
            Assert.Equal(asked, RateUsPresenter.Instance.view.activeSelf);
        }
    }
}
