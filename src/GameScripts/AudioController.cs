/*
 * Adds its own AudioSource when it wakes. SoundClickButton plays the click clip once through the
 * singleton instance, so that instance must have woken first.
 */
using UnityEngine;

namespace GameScripts {
    public class AudioController : PersistentSingleton<AudioController> {
        public AudioClip clickButtonClip;

        AudioSource m_AudioSource;

        protected override void Awake() {
            base.Awake();
            m_AudioSource = gameObject.AddComponent<AudioSource>();
        }

        public static void SoundClickButton() {
            Instance.m_AudioSource.PlayOneShot(Instance.clickButtonClip);
        }
    }
}
