using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia
{
   /// <summary>
   /// Reported through AnalyticsEvent.OnSendDesignTutorial. Inserting a member shifts the integer
   /// values of later members.
   /// </summary>
   public enum TutorialEvent {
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
        Prominence
    }
}
