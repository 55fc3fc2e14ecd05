// Stand-in for the engine (UnityEngine): audio without an output device. AudioClip holds its data
// (WAV decoded to samples; the length, rate and channels of Ogg Vorbis and MP3 read from their
// headers); AudioSource keeps its state and plays on the frame clock: time runs from Play, and a
// clip that doesn't loop stops at its end.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }

    public enum AudioType
    {
        UNKNOWN = 0,
        ACC = 1,
        AIFF = 2,
        IT = 10,
        MOD = 12,
        MPEG = 13,
        OGGVORBIS = 14,
        S3M = 17,
        WAV = 20,
        XM = 21,
        XMA = 22,
        VAG = 23,
        AUDIOQUEUE = 24
    }

    public class AudioClip : Object
    {
        private float[] data;
        private int samplesValue;
        private int channelsValue = 1;
        private int frequencyValue = 44100;

        public int samples { get { return samplesValue; } }
        public int channels { get { return channelsValue; } }
        public int frequency { get { return frequencyValue; } }
        public float length { get { return frequencyValue <= 0 ? 0f : (float)samplesValue / frequencyValue; } }
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;
        public bool isReadyToPlay { get { return loadState == AudioDataLoadState.Loaded; } }

        /// <summary>Copies interleaved samples from offsetSamples on; false where the clip holds no decoded samples.</summary>
        public bool GetData(float[] target, int offsetSamples)
        {
            if (data == null) return false;
            int start = offsetSamples * channelsValue;
            int count = Math.Max(0, Math.Min(target.Length, data.Length - start));
            Array.Copy(data, start, target, 0, count);
            return true;
        }

        /// <summary>
        /// A clip from the bytes of an audio file, for the stand-ins that load audio (WWW,
        /// UnityWebRequest): WAV (PCM or float) is decoded; Ogg Vorbis and MP3 give their length, rate
        /// and channels; anything else gives a clip whose load state is Failed, as the engine's does.
        /// </summary>
        public static AudioClip FromFileData(string name, byte[] bytes, AudioType type)
        {
            var clip = new AudioClip { name = name ?? "" };
            bool ok = false;
            try
            {
                if (bytes != null && bytes.Length >= 12)
                {
                    if (Ascii(bytes, 0, 4) == "RIFF" && Ascii(bytes, 8, 4) == "WAVE") ok = clip.ReadWav(bytes);
                    else if (Ascii(bytes, 0, 4) == "OggS") ok = clip.ReadOgg(bytes);
                    else if (type == AudioType.MPEG || type == AudioType.UNKNOWN) ok = clip.ReadMp3(bytes);
                }
            }
            catch (Exception)
            {
                ok = false;
            }
            if (!ok)
            {
                clip.samplesValue = 0;
                clip.data = null;
                clip.loadState = AudioDataLoadState.Failed;
            }
            return clip;
        }

        /// <summary>The audio type that the engine guesses from a file name or URL.</summary>
        public static AudioType TypeFromPath(string path)
        {
            string ext = Path.GetExtension((path ?? "").Split('?')[0]).ToLowerInvariant();
            switch (ext)
            {
                case ".wav": return AudioType.WAV;
                case ".ogg": return AudioType.OGGVORBIS;
                case ".mp3": return AudioType.MPEG;
                case ".aif": case ".aiff": return AudioType.AIFF;
                default: return AudioType.UNKNOWN;
            }
        }

        private static string Ascii(byte[] b, int offset, int count)
        {
            return offset + count <= b.Length ? Encoding.ASCII.GetString(b, offset, count) : "";
        }

        private bool ReadWav(byte[] b)
        {
            int pos = 12, format = 0, bits = 0;
            bool haveFormat = false;
            while (pos + 8 <= b.Length)
            {
                string id = Ascii(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                int body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToUInt16(b, body);
                    channelsValue = BitConverter.ToUInt16(b, body + 2);
                    frequencyValue = BitConverter.ToInt32(b, body + 4);
                    bits = BitConverter.ToUInt16(b, body + 14);
                    if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(b, body + 24);
                    haveFormat = true;
                }
                else if (id == "data" && haveFormat)
                {
                    int bytesPerSample = bits / 8;
                    if (channelsValue <= 0 || bytesPerSample <= 0) return false;
                    int length = Math.Min(size, b.Length - body);
                    int count = length / bytesPerSample;
                    data = new float[count - count % channelsValue];
                    for (int i = 0; i < data.Length; i++)
                    {
                        int p = body + i * bytesPerSample;
                        if (format == 3 && bits == 32) data[i] = BitConverter.ToSingle(b, p);
                        else if (bits == 8) data[i] = (b[p] - 128) / 128f;
                        else if (bits == 16) data[i] = BitConverter.ToInt16(b, p) / 32768f;
                        else if (bits == 24) data[i] = ((b[p] << 8 | b[p + 1] << 16 | b[p + 2] << 24) >> 8) / 8388608f;
                        else if (bits == 32) data[i] = BitConverter.ToInt32(b, p) / 2147483648f;
                        else return false;
                    }
                    samplesValue = data.Length / channelsValue;
                    return format == 1 || format == 3;
                }
                pos = body + size + (size & 1);
            }
            return false;
        }

        private bool ReadOgg(byte[] b)
        {
            // The identification header follows the first page's segment table: "\x01vorbis", version, channels, rate.
            int segments = b[26];
            int packet = 27 + segments;
            if (packet + 16 > b.Length || b[packet] != 1 || Ascii(b, packet + 1, 6) != "vorbis") return false;
            channelsValue = b[packet + 11];
            frequencyValue = BitConverter.ToInt32(b, packet + 12);
            // The last page's granule position is the number of samples per channel.
            for (int p = b.Length - 27; p >= 0; p--)
            {
                if (b[p] == 'O' && b[p + 1] == 'g' && b[p + 2] == 'g' && b[p + 3] == 'S')
                {
                    long granule = BitConverter.ToInt64(b, p + 6);
                    if (granule < 0) continue;
                    samplesValue = (int)granule;
                    return channelsValue > 0 && frequencyValue > 0;
                }
            }
            return false;
        }

        private static readonly int[,] Mp3Bitrates =
        {
            { 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },   // MPEG 1 layer I
            { 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },      // MPEG 1 layer II
            { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },       // MPEG 1 layer III
            { 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },      // MPEG 2/2.5 layer I
            { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 }            // MPEG 2/2.5 layers II, III
        };

        private static readonly int[] Mp3Rates = { 44100, 48000, 32000 };

        private bool ReadMp3(byte[] b)
        {
            int pos = 0;
            if (Ascii(b, 0, 3) == "ID3" && b.Length > 10)
                pos = 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]);
            long total = 0;
            int frames = 0;
            while (pos + 4 <= b.Length)
            {
                if (b[pos] != 0xFF || (b[pos + 1] & 0xE0) != 0xE0) { if (frames > 0) break; pos++; continue; }
                int version = (b[pos + 1] >> 3) & 3;   // 0: 2.5, 2: 2, 3: 1
                int layer = (b[pos + 1] >> 1) & 3;     // 1: III, 2: II, 3: I
                int bitrateIndex = b[pos + 2] >> 4;
                int rateIndex = (b[pos + 2] >> 2) & 3;
                int padding = (b[pos + 2] >> 1) & 1;
                if (version == 1 || layer == 0 || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3) { if (frames > 0) break; pos++; continue; }
                int rate = Mp3Rates[rateIndex] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
                bool mpeg1 = version == 3;
                int table = mpeg1 ? 3 - layer : (layer == 3 ? 3 : 4);
                int bitrate = Mp3Bitrates[table, bitrateIndex] * 1000;
                int samplesPerFrame = layer == 3 ? 384 : (layer == 2 || mpeg1 ? 1152 : 576);
                int frameLength = layer == 3 ? (12 * bitrate / rate + padding) * 4 : samplesPerFrame / 8 * bitrate / rate + padding;
                if (frameLength <= 0) break;
                frequencyValue = rate;
                channelsValue = ((b[pos + 3] >> 6) & 3) == 3 ? 1 : 2;
                if (frames == 0 && layer == 1)
                {
                    // A Xing/Info frame first counts the frames; its LAME tag gives the encoder's delay and padding.
                    int side = mpeg1 ? (channelsValue == 1 ? 17 : 32) : (channelsValue == 1 ? 9 : 17);
                    int x = pos + 4 + side;
                    string tag = Ascii(b, x, 4);
                    if ((tag == "Xing" || tag == "Info") && x + 12 <= b.Length && (b[x + 7] & 1) != 0)
                    {
                        long count = (long)b[x + 8] << 24 | (long)b[x + 9] << 16 | (long)b[x + 10] << 8 | b[x + 11];
                        long total2 = count * samplesPerFrame;
                        int lame = x + 120;
                        string encoder = Ascii(b, lame, 4);
                        if ((encoder == "LAME" || encoder == "Lavc" || encoder == "Lavf") && lame + 24 <= b.Length)
                        {
                            int delay = b[lame + 21] << 4 | b[lame + 22] >> 4;
                            int pad = (b[lame + 22] & 0x0F) << 8 | b[lame + 23];
                            total2 = Math.Max(0, total2 - delay - pad);
                        }
                        samplesValue = (int)total2;
                        return true;
                    }
                }
                total += samplesPerFrame;
                frames++;
                pos += frameLength;
            }
            samplesValue = (int)total;
            // One lone frame header is as likely a chance bit pattern as a stream.
            return frames > 1;
        }
    }

    public class AudioSource : Behaviour
    {
        private float volumeValue = 1f;
        private bool playing;
        private bool paused;
        private float startedAt;
        private float pausedAt;
        private AudioClip clipValue;

        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

        public AudioClip clip
        {
            get { return clipValue; }
            set { if (!ReferenceEquals(clipValue, value)) { playing = false; paused = false; } clipValue = value; }
        }

        private float Elapsed { get { return ((paused ? pausedAt : Time.unscaledTime) - startedAt) * Mathf.Abs(pitch); } }

        /// <summary>Playing from Play until Stop or Pause, or until the clip's end when it doesn't loop.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clipValue == null) return false;
                if (!loop && Elapsed >= clipValue.length) playing = false;
                return playing;
            }
        }

        /// <summary>The playback position in seconds.</summary>
        public float time
        {
            get
            {
                if (!playing || clipValue == null || clipValue.length <= 0f) return 0f;
                float t = Elapsed;
                return loop ? t % clipValue.length : Mathf.Min(t, clipValue.length);
            }
            set
            {
                float t = Mathf.Max(0f, value);
                startedAt = (paused ? pausedAt : Time.unscaledTime) - t / Mathf.Max(Mathf.Abs(pitch), 0.0001f);
            }
        }

        public int timeSamples
        {
            get { return clipValue == null ? 0 : (int)(time * clipValue.frequency); }
            set { if (clipValue != null) time = (float)value / clipValue.frequency; }
        }

        public void Play()
        {
            if (clipValue == null) return;
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!paused) return;
            startedAt += Time.unscaledTime - pausedAt;
            paused = false;
        }
    }
}
