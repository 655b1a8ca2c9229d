/*
 * Plays music and sound effects by clip name through a manager that is created on first use. The
 * first access finds or makes the manager and gives it one looping music source and eight
 * non-looping 2D sources, and every clip under Resources/Sounds is loaded once into a shared
 * dictionary. A sound can use a free pooled source, play at a world position, or play on a source
 * added to a given object, and an unknown name logs an error.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Managers
{
    public class AudioManager : MonoBehaviour
    {
        #region Singleton

        private static AudioManager instance;
        /// <summary>
        /// The getter is private, so other code reaches the manager only through the static
        /// methods, and each of them creates the manager on first use.
        /// </summary>
        private static AudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // A scene instance is preferred; the one taken, found or created, gets its
                    // sources here once.
                    instance = FindObjectOfType<AudioManager>();
                    if (instance == null)
                    {
                        instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                    }
                    instance.Init();
                }
                return instance;
            }
        }

        #endregion Singleton

        #region Core

        private const int MaxAudioSources = 8;

        private AudioSource musicSource;
        private AudioSource[] audioSources;
        /// <summary>
        /// The dictionary is static, so clips loaded once carry over to a new manager, while each
        /// instance still builds its own sources.
        /// </summary>
        private static Dictionary<string, AudioClip> audioClips;

        private void Init()
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.playOnAwake = false;
            musicSource.loop = true;
            musicSource.spatialBlend = 0;

            // Создаём аудио источники
            audioSources = new AudioSource[MaxAudioSources];
            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i] = gameObject.AddComponent<AudioSource>();
                audioSources[i].playOnAwake = false;
                audioSources[i].loop = false;
                audioSources[i].spatialBlend = 0;
            }

            // Загружаем аудио клипы
            if (audioClips == null)
            {
                audioClips = new Dictionary<string, AudioClip>();

                // Each clip is keyed by its name, and a later clip with the same name replaces an
                // earlier one.
                AudioClip[] arr = Resources.LoadAll<AudioClip>("Sounds/");
                foreach (AudioClip clip in arr)
                    audioClips[clip.name] = clip;
            }
        }

        /// <summary>
        /// Returns the first source that isn't playing, or null when all are busy, in which case
        /// PlaySound drops the sound.
        /// </summary>
        private AudioSource GetFree2DAudioSource()
        {
            foreach (AudioSource audioSource in audioSources)
                if (!audioSource.isPlaying) return audioSource;
            return null;
        }

        public static void PlayMusic(string fileName, float volume = 0.5f)
        {
            if (Instance == null) return;

            if (audioClips.ContainsKey(fileName))
            {
                AudioClip clip = audioClips[fileName];

                // The clip restarts only when it changes or has stopped, so a repeat call for the
                // playing track only updates its volume.
                if (Instance.musicSource.clip != clip || (Instance.musicSource.clip == clip && !Instance.musicSource.isPlaying))
                {
                    Instance.musicSource.clip = clip;
                    Instance.musicSource.Play();
                }

                Instance.musicSource.volume = volume;
            }
            else
            {
                Debug.LogError("Не загружен аудио клип \"" + fileName + "\"");
            }
        }

        public static void StopMusic()
        {
            Instance.musicSource.Stop();
        }

        public static void PlaySound(string fileName, float volume = 1f)
        {
            if (Instance == null) return;

            if (audioClips.ContainsKey(fileName))
            {
                AudioSource audioSource = Instance.GetFree2DAudioSource();
                if (audioSource != null)
                    audioSource.PlayOneShot(audioClips[fileName], volume);
            }
            else
            {
                Debug.LogError("Не загружен аудио клип \"" + fileName + "\"");
            }
        }

        public static void PlaySound(string fileName, Vector3 position, float volume = 1f)
        {
            if (Instance == null) return;

            if (audioClips.ContainsKey(fileName))
            {
                // PlayClipAtPoint plays through a temporary object at that position and doesn't
                // use the pool.
                AudioSource.PlayClipAtPoint(audioClips[fileName], position, volume);
            }
            else
            {
                Debug.LogError("Не загружен аудио клип \"" + fileName + "\"");
            }
        }

        /// <summary>
        /// Adds a new source to go, or to a new object when go is null. With go null the sound is
        /// 2D, otherwise it is fully 3D between minDistance and maxDistance.
        /// </summary>
        public static AudioSource PlaySound(string fileName, GameObject go, float duration, float volume = 1f, float minDistance= 5f, float maxDistance = 50f)
        {
            if (Instance == null) return null;

            if (audioClips.ContainsKey(fileName))
            {
                AudioSource audioSource = go != null ? go.AddComponent<AudioSource>() : new GameObject("TempAudioSource").AddComponent<AudioSource>();
                audioSource.volume = volume;
                audioSource.spatialBlend = go != null ? 1f : 0;
                // A non-zero duration loops the clip until the source is removed after that many
                // seconds, while zero plays it once and removes the source after the clip's
                // length, for example at 2.5 s for a 2.5 s clip.
                audioSource.loop = duration == 0 ? false : true;
                audioSource.clip = audioClips[fileName];
                audioSource.minDistance = minDistance;
                audioSource.maxDistance = maxDistance;
                audioSource.Play();

                // An object created here is destroyed whole, but on the caller's object only the
                // added source is removed.
                if (go == null) Destroy(audioSource.gameObject, duration != 0 ? duration : audioClips[fileName].length);
                else Destroy(audioSource, duration != 0 ? duration : audioClips[fileName].length);

                return audioSource;
            }
            else
            {
                Debug.LogError("Не загружен аудио клип \"" + fileName + "\"");
            }
            return null;
        }

        #endregion Core
    }
}
