/*
 * Plays a boss's clips through one AudioSource. Play and SkillSound set the source's clip from
 * listAudio by index and start it, replacing the clip set before. One-shots play on the same
 * source without changing its clip, and StopSound stops the source.
 */
using UnityEngine;

namespace GameScripts {
    public class BossSound : MonoBehaviour {
        public AudioSource audioSource;
        public AudioClip meleAttackClip;
        public AudioClip[] listAudio;

        public void Play(int index, bool loop) {
            // An index outside listAudio throws; the scenes give each boss sound three clips, so
            // indices 0 to 2 are usable there.
            audioSource.clip = listAudio[index];
            audioSource.loop = loop;
            audioSource.Play();
        }

        public void SkillSound(int index, bool loop) {
            Play(index, loop);
        }

        public void MeleAttackSound() {
            PlayOneShot(meleAttackClip);
        }

        public void PlayOneShot(AudioClip clip) {
            audioSource.PlayOneShot(clip);
        }

        public void StopSound() {
            audioSource.Stop();
        }
    }
}
