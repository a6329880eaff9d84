using UnityEngine;

namespace Belvovia.Bonus
{
    /// <summary>
    /// Pays the rewards that fly onto the screen; their flight is not drawn.
    /// </summary>
    public class BonusPresenter : MonoBehaviourSingleton<BonusPresenter>
    {
        public Animator currencyAnim;

        PlayerPersistence player { get { return PlayerPersistence.Instance; } }

        public void AppearBonus_RainingCoin(double amount, ItemTypes item, object itemId, Vector3 position)
        {
            player.AddCoin(amount, item, itemId);
        }

        public void AppearBonusGem_store(double amount, object itemId, Vector3 position, ItemTypes item)
        {
            player.AddGem(amount, item, itemId);
        }

        public void AppearBonusStar(double amount, ItemTypes item, object itemId, Vector3 position)
        {
            player.AddStarpoint(amount, item, itemId);
        }

        public void AppearBonus_Movie(double amount, int studioNumber, Vector3 position)
        {
            player.AddCoin(amount, ItemTypes.STUDIO, studioNumber);
            player.AddExp(amount);
        }

        public void AppearCurrencies(RewardCategoryTypes type, ItemTypes item, object itemId, double amount, Vector3 position, int delay)
        {
            currencyAnim.Play(type.ToString());
        }

        /// <summary>
        /// Adds to coin directly: the lessons run in TUTORIAL status, where AddCoin drops coin.
        /// </summary>
        public void AppearCoinManyTutorial(double amount, Vector2 position)
        {
            player.coin.Value += amount;
        }
    }
}
