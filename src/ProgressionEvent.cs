using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia
{
   /// <summary>
   /// Reported through GlobalGameEvent.OnSendDesignTutorial. Inserting a member shifts the integer
   /// values of later members.
   /// </summary>
   public enum ProgressionEvent {
        EnterName,
        MakeMovie,
        UpgradeTalent,
        SkipMovie,
        EvolveTutorial,
        FirstMatching,
        TVShow,
        Store,
        SecondSlot,
        ResearchFactory,
        Prominence,
        Evolve,
        HireSecond,
        ThirdSlot,
        UnlockComedy,
        UnlockBush
    }
}
