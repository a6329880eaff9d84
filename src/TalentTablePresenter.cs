/*
 * Builds one Talent per Database talent during the Initializer's awake chain, pairing each with
 * the item view at the same index, then calls back so the chain continues.
 */
using System;
using System.Collections.Generic;

namespace Belvovia
{
    /// <summary>
    /// One Talent per Database talent, each on its item view.
    /// </summary>
    public class TalentTablePresenter : MonoBehaviourSingleton<TalentTablePresenter>, InitializerAwake
    {
        public TalentItemView[] itemViews;
        public List<Talent> talents = new List<Talent>();

        public void InitAwake(Action callback)
        {
            talents = new List<Talent>();
            // itemViews must hold at least Database.Talent.Count entries.
            for (int i = 0; i < Database.Talent.Count; i++)
                talents.Add(new Talent(Database.Talent[i], itemViews[i], i));
            if (callback != null) callback();
        }
    }
}
