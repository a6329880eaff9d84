/*
 * Grants golden tickets by passing the amount to PlayerPersistence with item type LEVELUP and the
 * label GOLDEN_TICKET.
 */
namespace Belvovia
{
    public class PrestigePopUpPresenter : MonoBehaviourSingleton<PrestigePopUpPresenter>
    {
        public void GoldenTicketInstantiate(double amount)
        {
            PlayerPersistence.Instance.AddGoldenTicket(amount, ItemTypes.LEVELUP, "GOLDEN_TICKET");
        }
    }
}
