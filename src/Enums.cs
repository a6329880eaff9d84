/*
 * Enumerations shared across the game. Members take implicit numbers from their position, counting
 * from 0, and JsonUtility reads enums as those numbers, so inserting or reordering members changes
 * what the values loaded from the database JSON mean. ButtonEvent, AdsType and UITrack have no
 * members, so only 0 or a cast number can reach them.
 */
namespace Belvovia
{
    public enum ButtonEvent { }
    public enum AdsType { }
    public enum UITrack { }
    public enum CostType { GOLDEN_TICKET, COIN, GEM, STARPOINT }
    public enum CompensationEvent { Gem }
    public enum PerkType { TAP_EFF, ALL_INCOME, GOLDEN_TICKET, FINGER_OF_GOLD }
    public enum StoreTypes { SPECIAL_TAP_1, SPECIAL_TAP_2, SPECIAL_TAP_3 }
    public enum RewardTypes { NONE, COIN, GEMS, TICKET, POINT, TAP, PROMINENCE }
    public enum UnlockTypes { NONE, DECOR, GENRE, BUILDING }
    public enum ItemTypes { STORE, LEVELUP, STUDIO }
    public enum GameStatus { NORMAL, TUTORIAL, TUTORIALSECONDEVOLVE }
    public enum AchievementTypes { LEVEL }
    public enum TransitionType { PopUp, Building }
    public enum TalentStatus { HIDE, HIRED }
    public enum TutorialConvo { NORMAL, POPUP }
    public enum MaskingTalent { NONE, BUTTON, UPGRADE }
    /// <summary>
    /// Each value is the number of the building its state scrolls to.
    /// </summary>
    public enum StateBuilding { STUDIO = 1 }
}

namespace Belvovia.Bonus
{
    public enum RewardCategoryTypes { TICKET }
}
