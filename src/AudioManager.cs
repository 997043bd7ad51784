using System.Collections.Generic;
using System.Linq;
using UnityEngine;


	/// <summary>
	/// AudioManager is a singleton and it can be accessed easily anywhere in the game by AudioManager.Instance.
	/// Two Audio sources used for music and sfx.
	/// Set audio clips in the inspector to use it.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		[SerializeField] private AudioSource musicSource;
		[SerializeField] private AudioSource sfxSource;

        //this be for spray
		[SerializeField] private AudioSource sprayLoopSource;

        [SerializeField]
		private List<AudioMapping> library = new List<AudioMapping>();
		// Singleton instance
		public static AudioManager Instance { get; private set; }
		private void Awake()
		{
			// The most recently awakened AudioManager becomes Instance. Nothing here clears it.
			Instance = this;
		}

        // Helper to find clip by name
        private AudioClip GetClip(string name)
        {
            // Names match exactly and are case-sensitive. The first matching mapping wins, so
            // later duplicates are ignored.
            var map = library.FirstOrDefault(m => m.Name == name);
            if (map.Clip == null)
            {
                Debug.LogWarning($"Audio clip '{name}' not found in library!");
                return null;
            }
            return map.Clip;
        }

        //play music loop
        public void PlayMusic(string name, bool loop = true)
        {
            var clip = GetClip(name);
            if (clip == null) return;
            // Don't restart if already playing same clip
            if (clip == musicSource.clip) return;

            musicSource.clip = clip;
            musicSource.loop = loop;
            musicSource.Play();
        }

        //play one shot sfx
        public void PlaySFX(string name)
        {
            var clip = GetClip(name);
            if (clip != null)
                sfxSource.PlayOneShot(clip);
        }

        //play loop for spray gun sfx
        public void SetSprayLoop(bool isPlaying)
        {
            if (isPlaying)
            {
                // Starting only when idle lets callers request the loop every frame without
                // restarting the hiss.
                if (!sprayLoopSource.isPlaying)
                {
                    var clip = GetClip("SprayHiss");
                    if (clip != null)
                    {
                        sprayLoopSource.clip = clip;
                        sprayLoopSource.Play();
                    }
                }
            }
            else
            {
                // Stop runs whether or not a loop was started, so callers need not track state.
                sprayLoopSource.Stop();
            }
        }
    
	}
