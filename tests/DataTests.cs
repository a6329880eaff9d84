/*
 * Checks genre unlocking. A new save opens three genres, and 475 exp (100 + 150 + 225) lifts level
 * 1 to level 4 and adds Comedy as the fourth genre. A restart keeps four genres without adding
 * Comedy twice.
 */
using Belvovia;
using Xunit;

namespace Game.Tests
{
    public class DataTests : GameTest
    {
        [Fact]
        public void ANewSaveOpensThreeGenresAndPassingTheComedyLevelOpensComedy()
        {
            Start();
            Assert.Equal(new[] { "Action", "Drama", "Horror" }, GenrePersistence.SavedOpenedGenre.ConvertAll(g => g.name));

            Player.AddExp(100 + 150 + 225);
            Assert.Equal(4, Player.directorLevel.Value);
            Assert.Equal("Comedy", GenrePersistence.SavedOpenedGenre[3].name);

            Start();
            Assert.Equal(4, GenrePersistence.SavedOpenedGenre.Count);
        }
    }
}
