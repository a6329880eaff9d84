/*
 * A singleton exposing one AudioSource, bgmSource, with no behaviour of its own.
 */
using UnityEngine;

namespace Belvovia
{
    public class SettingPanelPresenter : MonoBehaviourSingleton<SettingPanelPresenter>
    {
        public AudioSource bgmSource;
    }
}
