/*
 * Runs the start from a one-line script, "wait 1", and checks the new-save state: three genres and
 * three talents, level 1, the Action opening and a story key. It also expects the coin saved as a
 * file at SaveFolder/Ver_0/player/coin, with one folder for each key segment.
 */
using System.IO;
using Belvovia;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TheStartRunsEveryInitInOrderThenOpensTheGame()
        {
            scene = GameScene.Build(SaveFolder);
            GameScene.Run(new StringReader("wait 1\n"));

            Assert.Equal(3, GenrePersistence.SavedOpenedGenre.Count);
            Assert.Equal(3, TalentTablePresenter.Instance.talents.Count);
            Assert.Equal(1, Player.directorLevel.Value);
            Assert.Equal("Action", Player.opening.state);
            Assert.True(Persistence.Exists("player/story"));
            Assert.True(File.Exists(Path.Combine(SaveFolder, "Ver_0", "player", "coin")));
        }
    }
}
