using UniRx;
using UnityEngine;

namespace Belvovia
{
    /// <summary>
    /// A studio making a film of one genre with its featured stars.
    /// </summary>
    public class Studio : MonoBehaviour
    {
        public int studioNumber;
        public float productionSeconds = 10;
        public ReactiveProperty<Talent[]> featuring = new ReactiveProperty<Talent[]>(new Talent[0]);
        public ReactiveProperty<GenreModel> genre = new ReactiveProperty<GenreModel>();
        public GameObject handThirdSlot;

        /// <summary>
        /// The director's income over the film's production time.
        /// </summary>
        public double GetIncomeByDirector(bool discoverNew)
        {
            return PlayerPersistence.Instance.GetIncomeByDirector(productionSeconds);
        }

        public void TutorialThirdTalent()
        {
            handThirdSlot.SetActive(true);
        }
    }

    public class StudioBuildingView : MonoBehaviour
    {
        /// <summary>
        /// The film is done: its stars are free for the next one.
        /// </summary>
        public void finishStudio(Studio studio)
        {
            studio.featuring.Value = new Talent[0];
        }
    }
}
