// Stand-in for Unity's audio and Resources: no sound device, so nothing is heard, but sources keep
// the state that scripts read, and clips are read from WAV files under Resources/ in the program's
// folder.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        // Unscaled times at which the clip started and the current sound ends.
        private float startTime, endTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;

        public bool isPlaying { get { return enabled && Time.unscaledTime < endTime; } }

        // Playback position in the clip, in seconds.
        public float time { get { return isPlaying && clip != null ? (Time.unscaledTime - startTime) % clip.length : 0; } }

        public void Play()
        {
            startTime = Time.unscaledTime;
            if (clip != null) endTime = loop ? float.PositiveInfinity : Time.unscaledTime + clip.length;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            endTime = Math.Max(endTime, Time.unscaledTime + clip.length);
        }

        public void Stop()
        {
            endTime = 0;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.spatialBlend = 1;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public sealed class Resources
    {
        /// <summary>Every WAV file under Resources/path, as a clip named by its file name.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) != typeof(AudioClip) || !Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*.wav", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => (T)(Object)new AudioClip { name = Path.GetFileNameWithoutExtension(f), length = WavLength(f) }).ToArray();
        }

        private static float WavLength(string file)
        {
            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                reader.ReadBytes(12);
                int byteRate = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string id = new string(reader.ReadChars(4));
                    int size = reader.ReadInt32();
                    if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0;
                    byte[] chunk = reader.ReadBytes(size + (size & 1));
                    if (id == "fmt ") byteRate = BitConverter.ToInt32(chunk, 8);
                }
                return 0;
            }
        }
    }
}
