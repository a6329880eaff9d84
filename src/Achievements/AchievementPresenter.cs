namespace Belvovia.Achievements
{
    public class AchievementPresenter : MonoBehaviourSingleton<AchievementPresenter>
    {
        /// <summary>
        /// Raises the saved progress of that achievement to value; a lower value changes nothing.
        /// </summary>
        public void AddPoint(AchievementTypes type, double value)
        {
            string key = "achievement/" + type;
            if (!Persistence.Exists(key) || Persistence.LoadFromString<double>(key) < value)
                Persistence.SaveToString(value, key);
        }
    }
}
