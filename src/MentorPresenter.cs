/*
 * Holds one Mentor per row of Database.Mentor. InitAwake builds the array in database order and
 * then calls the callback if one was given; before that call the array is empty rather than null.
 * Each Mentor keeps its row.
 */
using System;

namespace Belvovia
{
    public class MentorPresenter : MonoBehaviourSingleton<MentorPresenter>, InitializerAwake
    {
        public Mentor[] mentors = new Mentor[0];

        public void InitAwake(Action callback)
        {
            mentors = Array.ConvertAll(Database.Mentor.ToArray(), model => new Mentor(model));
            if (callback != null) callback();
        }
    }

    public class Mentor
    {
        public MentorModel model;

        public Mentor(MentorModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Copies the mentor's save from before the version folders into the current save.
        /// </summary>
        public void CompensateMentor()
        {
            string key = "mentor/" + model.G2U_ID;
            // The entry is copied only when the key exists, and it is saved under the same key,
            // mentor/ followed by G2U_ID; otherwise nothing happens.
            if (ES2.Exists(key))
                Persistence.Save(ES2.LoadObject(key), key);
        }
    }
}
