// Stand-in for the game engine's audio (UnityEngine.AudioClip, AudioSource, AudioListener): no sound
// is output; playing sources advance through their clip's samples with time and hand them on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public float time;
        bool playing;
        readonly List<(AudioClip clip, float time)> oneShots = new List<(AudioClip, float)>();
        float[] output = new float[0];

        /// <summary>
        /// True while the clip or a one-shot plays.
        /// </summary>
        public bool isPlaying { get { return playing || oneShots.Count > 0; } }

        public void Play()
        {
            time = 0;
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
            oneShots.Clear();
            time = 0;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) oneShots.Add((clip, 0));
        }

        /// <summary>
        /// The last samples played on one channel, times volume, newest last.
        /// </summary>
        public float[] GetOutputData(int numSamples, int channel)
        {
            var result = new float[numSamples];
            int frames = output.Length / 2;
            for (int i = 0; i < numSamples && i < frames; i++)
            {
                result[numSamples - 1 - i] = output[(frames - 1 - i) * 2 + Math.Min(channel, 1)] * volume;
            }
            return result;
        }

        /// <summary>
        /// Mixes the samples of one clip between two times into a stereo buffer.
        /// </summary>
        static void Mix(float[] buffer, AudioClip clip, float from, float to)
        {
            int start = (int)(from * clip.frequency);
            for (int i = 0; i < buffer.Length / 2; i++)
            {
                int s = start + (int)((long)i * ((int)(to * clip.frequency) - start) / Math.Max(1, buffer.Length / 2));
                if (s >= clip.samples) break;
                for (int ch = 0; ch < 2; ch++)
                {
                    buffer[i * 2 + ch] += clip.data[s * clip.channels + Math.Min(ch, clip.channels - 1)];
                }
            }
        }

        void Advance(float dt)
        {
            var step = dt * pitch;
            float rate = clip != null ? clip.frequency : oneShots.Select(o => o.clip.frequency).DefaultIfEmpty(0).Max();
            var buffer = new float[Math.Max(0, (int)(step * rate)) * 2];
            if (playing)
            {
                var end = time + step;
                Mix(buffer, clip, time, Math.Min(end, clip.length));
                time = end;
                if (time >= clip.length)
                {
                    if (loop)
                    {
                        time %= Math.Max(clip.length, 1e-6f);
                    }
                    else
                    {
                        time = 0;
                        playing = false;
                    }
                }
            }
            for (int i = 0; i < oneShots.Count; i++)
            {
                var o = oneShots[i];
                Mix(buffer, o.clip, o.time, Math.Min(o.time + step, o.clip.length));
                oneShots[i] = (o.clip, o.time + step);
            }
            oneShots.RemoveAll(o => o.time >= o.clip.length);
            if (buffer.Length == 0) return;
            output = buffer;
            foreach (var c in gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.Send(c, "OnAudioFilterRead", buffer, 2);
            }
        }

        internal static void AdvanceAll(float dt)
        {
            if (AudioListener.pause) return;
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var s in go.GetComponents<AudioSource>())
                {
                    if (s.enabled && s.isPlaying) s.Advance(dt);
                }
            }
        }
    }
}
