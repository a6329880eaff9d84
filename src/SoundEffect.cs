/*
 * Plays effects through one shared AudioSource: each PlaySound swaps in its clip, so only one
 * effect sounds at a time.
 */
using UnityEngine;

namespace Belvovia
{
    public class SoundEffect : MonoBehaviourSingleton<SoundEffect>
    {
        public AudioSource source;

        public void Init()
        {
            source.clip = null;
            Debug.Log("SoundEffect: ready");
        }

        public void PlaySound(AudioClip clip)
        {
            source.clip = clip;
            source.Play();
        }
    }
}
