/*
 * Wraps one talent model in reactive status, level and charisma, which are loaded from Persistence
 * at construction. Subscriptions save every change and mirror it onto the row's TalentItemView.
 * Clicks on the view call Hire or Upgrade, which spend coins through PlayerPersistence.UseCost and
 * then bump the properties, leaving the saving and display to the subscriptions. All of these
 * subscriptions end when the item view's GameObject is disabled.
 */
using UniRx;
using UnityEngine;

namespace Belvovia
{
    /// <summary>
    /// A star: hired for its price, then upgraded level by level; status, level and charisma are
    /// saved.
    /// </summary>
    public class Talent
    {
        public TalentModel model;
        public ReactiveProperty<TalentStatus> status = new ReactiveProperty<TalentStatus>(TalentStatus.HIDE);
        public DoubleReactiveProperty hirePrice = new DoubleReactiveProperty(0);
        public IntReactiveProperty level = new IntReactiveProperty(1);
        public IntReactiveProperty charisma = new IntReactiveProperty(0);
        /// <summary>
        /// Set by loadPerk from Utility.PerkMultiplier; stays 1 until then.
        /// </summary>
        public double perkMultiplier = 1;
        readonly TalentItemView itemView;
        /// <summary>
        /// Position in the talent list; index 0 starts hired and index 2 triggers the hire
        /// tutorial.
        /// </summary>
        readonly int index;

        public TalentItemView GetItemView { get { return itemView; } }

        /// <summary>
        /// Prefix for this talent's saved keys, e.g. model id "A" gives "talent/A/status".
        /// </summary>
        string Key { get { return "talent/" + model.G2U_ID + "/"; } }

        /// <summary>
        /// The first star starts hired; the others wait to be hired.
        /// </summary>
        public Talent(TalentModel model, TalentItemView itemView, int index)
        {
            this.model = model;
            this.itemView = itemView;
            this.index = index;
            hirePrice.Value = model.hirePrice;
            // A saved status wins; without one, only index 0 counts as hired.
            bool hired = Persistence.Exists(Key + "status") ? Persistence.LoadFromString<bool>(Key + "status") : index == 0;
            status.Value = hired ? TalentStatus.HIRED : TalentStatus.HIDE;
            // When nothing is saved, level and charisma keep their field defaults of 1 and 0.
            if (Persistence.Exists(Key + "level")) level.Value = Persistence.LoadFromString<int>(Key + "level");
            if (Persistence.Exists(Key + "charisma")) charisma.Value = Persistence.LoadFromString<int>(Key + "charisma");

            // Subscribing pushes the current value at once, so the loaded state is saved again and
            // the buttons are set up immediately; after that, each change saves and updates the
            // view.
            status.TakeUntilDisable(itemView.gameObject).Subscribe(value =>
            {
                Persistence.SaveToString(value == TalentStatus.HIRED, Key + "status");
                itemView.hireBtn_empty.gameObject.SetActive(value == TalentStatus.HIDE);
                itemView.upgradePhysicalBtn.gameObject.SetActive(value == TalentStatus.HIRED);
                itemView.upgradeCharismaBtn.gameObject.SetActive(value == TalentStatus.HIRED);
            });
            level.TakeUntilDisable(itemView.gameObject).Subscribe(value =>
            {
                Persistence.SaveToString(value, Key + "level");
                itemView.level.text = value.ToString();
            });
            charisma.TakeUntilDisable(itemView.gameObject).Subscribe(value => Persistence.SaveToString(value, Key + "charisma"));

            itemView.hireBtn_empty.OnClickAsObservable().TakeUntilDisable(itemView.gameObject).Subscribe(_ => Hire());
            itemView.upgradePhysicalBtn.OnClickAsObservable().TakeUntilDisable(itemView.gameObject).Subscribe(_ => Upgrade(false));
            itemView.upgradeCharismaBtn.OnClickAsObservable().TakeUntilDisable(itemView.gameObject).Subscribe(_ => Upgrade(true));
        }

        public void Hire()
        {
            // The check short-circuits, so a talent that is already hired never reaches UseCost
            // and a repeat click costs nothing.
            if (status.Value == TalentStatus.HIRED || !PlayerPersistence.Instance.UseCost(CostType.COIN, hirePrice.Value, ItemTypes.STUDIO, model.G2U_ID))
                return;
            status.Value = TalentStatus.HIRED;
            Debug.Log("Hired " + model.G2U_ID);
            if (index == 2)
                UpgradeTalentTutorialPresenter.HireThirdTutorial();
        }

        public void Upgrade(bool withCharisma)
        {
            // Both kinds of upgrade charge the same model.upgradePrice and always raise level;
            // charisma rises only for the charisma button. Example: level 3, charisma 1,
            // Upgrade(true) gives level 4, charisma 2.
            if (!PlayerPersistence.Instance.UseCost(CostType.COIN, model.upgradePrice, ItemTypes.STUDIO, model.G2U_ID))
                return;
            level.Value++;
            if (withCharisma) charisma.Value++;
            Debug.LogFormat("{0}: level {1}, charisma {2}", model.G2U_ID, level.Value, charisma.Value);
        }

        /// <summary>
        /// These toggles bypass status; the status subscription resets both upgrade buttons the
        /// next time status actually changes.
        /// </summary>
        public void disableUpgrade()
        {
            itemView.upgradePhysicalBtn.gameObject.SetActive(false);
            itemView.upgradeCharismaBtn.gameObject.SetActive(false);
        }

        public void upgradePhysicalOnly()
        {
            itemView.upgradePhysicalBtn.gameObject.SetActive(true);
            itemView.upgradeCharismaBtn.gameObject.SetActive(false);
        }

        public void upgradeCharismaOnly()
        {
            itemView.upgradePhysicalBtn.gameObject.SetActive(false);
            itemView.upgradeCharismaBtn.gameObject.SetActive(true);
        }

        public void loadPerk()
        {
            perkMultiplier = Utility.PerkMultiplier(model.G2U_ID);
        }
    }
}
