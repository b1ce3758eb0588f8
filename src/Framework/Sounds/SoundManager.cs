/*
 * Plays BGM on one audio source and SE on a fixed set of channels, all added to this object in
 * Awake. A sound goes through three steps: Load asks the resource manager to load clips by folder
 * path, Set looks them up and binds them to short names in per-scene tables, and Play uses those
 * names. Volume settings are read from and written to preferences as whole percentages. BGM
 * volume, mute and fade are applied every frame in Update, while SE volume is applied once when a
 * sound starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Core;

namespace Client.Framework.Sounds
{
    /// <summary>
    /// BGMとSEの再生。音はResourceManagerで読み込み、Set〜で名前に結び付けてから鳴らす。
    /// </summary>
    public class SoundManager : GameSingleton<SoundManager>
    {
        /// <summary>
        /// 音量。値を変えるとすぐに保存される。
        /// </summary>
        public class Volume
        {
            private float bgm;
            private float se;
            private float voice;
            private bool mute;

            public float BGM { get { return this.bgm; } set { this.bgm = value; _Save("BGM", value); } }
            public float SE { get { return this.se; } set { this.se = value; _Save("SE", value); } }
            public float Voice { get { return this.voice; } set { this.voice = value; _Save("Voice", value); } }
            public bool Mute { get { return this.mute; } set { this.mute = value; _Save("Mute", value ? 1f : 0f); } }

            /// <summary>保存された音量を読み込む（なければ半分）</summary>
            public void Initialize()
            {
                // Values are stored as integer percents, so a missing key gives 50 and thus 0.5.
                // Mute is stored by _Save as 100 for on and 0 for off.
                this.bgm = PlayerPrefsEx.GetInt(SaveKeyPrefix + "BGM", 50) / 100f;
                this.se = PlayerPrefsEx.GetInt(SaveKeyPrefix + "SE", 50) / 100f;
                this.voice = PlayerPrefsEx.GetInt(SaveKeyPrefix + "Voice", 50) / 100f;
                this.mute = PlayerPrefsEx.GetInt(SaveKeyPrefix + "Mute", 0) == 100;
            }

            private static void _Save(string name, float value)
            {
                // Rounds to a whole percent, so 0.734 is saved as 73 and reads back as 0.73.
                PlayerPrefsEx.SetInt(SaveKeyPrefix + name, Mathf.RoundToInt(value * 100f), true);
            }
        }

        private const string SaveKeyPrefix = "SoundVolume";
        private const string SEPath = "Sounds/SE/";
        private const string BGMPath = "Sounds/BGM/";
        /// <summary>
        /// Number of SE channels. PlaySE's channel argument indexes this array, so valid channels
        /// are 0 to 3.
        /// </summary>
        private const int SEChannelCount = 4;

        public Volume volume = new Volume();

        private Dictionary<string, AudioClip> seTable = new Dictionary<string, AudioClip>();
        private Dictionary<string, AudioClip> bgmTable = new Dictionary<string, AudioClip>();
        private AudioSource bgmSource;
        private AudioSource[] seSources;

        /// <summary>BGMのフェードアウト（1 → 0）</summary>
        private float fadeRate = 1f;
        /// <summary>
        /// Length of the running fade in seconds. Zero or less means no fade is in progress.
        /// </summary>
        private float fadeTime;

        private void Awake()
        {
            this.bgmSource = this.gameObject.AddComponent<AudioSource>();
            this.seSources = new AudioSource[SEChannelCount];
            for (int i = 0; i < SEChannelCount; i++)
            {
                this.seSources[i] = this.gameObject.AddComponent<AudioSource>();
            }
        }

        /// <summary>鳴っている音を止め、前のシーンの名前付けを消す</summary>
        public override void Initialize()
        {
            this.StopBGM();
            foreach (AudioSource source in this.seSources)
            {
                source.Stop();
            }
            // The name tables are cleared here but the resource manager is not touched, so names
            // must be Set again after each Initialize.
            this.seTable.Clear();
            this.bgmTable.Clear();
        }

        public void LoadSE(params string[] names)
        {
            GameSingleton<ResourceManager>.Instance.Loads<AudioClip>(Array.ConvertAll(names, name => SEPath + name));
        }

        public void LoadBGM(params string[] names)
        {
            GameSingleton<ResourceManager>.Instance.Loads<AudioClip>(Array.ConvertAll(names, name => BGMPath + name));
        }

        /// <summary>読み込んだSEを名前で鳴らせるようにする</summary>
        public void SetSE(params string[] names)
        {
            foreach (string name in names)
            {
                // Setting a name again overwrites its clip.
                this.seTable[name] = GameSingleton<ResourceManager>.Instance.Get<AudioClip>(SEPath + name);
            }
        }

        /// <summary>読み込んだBGMを名前で鳴らせるようにする</summary>
        public void SetBGM(params string[] names)
        {
            foreach (string name in names)
            {
                this.bgmTable[name] = GameSingleton<ResourceManager>.Instance.Get<AudioClip>(BGMPath + name);
            }
        }

        /// <summary>SEをチャンネルで鳴らす。同じチャンネルの音は止まる。Setしていない名前は鳴らない</summary>
        public void PlaySE(string name, int channel = 0)
        {
            AudioClip clip;
            if (!this.seTable.TryGetValue(name, out clip))
            {
                return;
            }
            // Each channel holds one clip, so a new SE on a busy channel cuts off the previous
            // one. The volume is fixed when the sound starts and is not updated if the settings
            // change while it plays.
            AudioSource source = this.seSources[channel];
            source.clip = clip;
            source.volume = this.volume.Mute ? 0f : this.volume.SE;
            source.Play();
        }

        public void PlayBGM(string name, bool loop = true)
        {
            AudioClip clip;
            if (!this.bgmTable.TryGetValue(name, out clip))
            {
                return;
            }
            // Resetting the fade lets a new track start at full volume even if a fade-out was
            // running.
            this.fadeTime = 0f;
            this.fadeRate = 1f;
            this.bgmSource.clip = clip;
            this.bgmSource.loop = loop;
            this.bgmSource.Play();
        }

        public void StopBGM()
        {
            // StopBGM leaves fadeRate where it was. PlayBGM is the call that puts it back to 1.
            this.fadeTime = 0f;
            this.bgmSource.Stop();
        }

        /// <summary>time秒かけてBGMを消して止める</summary>
        public void FadeOutBGM(float time)
        {
            // The fade starts from the current fadeRate. Example: with time 2 at 60 fps, fadeRate
            // drops by about 0.0083 each frame and the track stops after about 2 seconds.
            this.fadeTime = time;
        }

        private void Update()
        {
            if (this.fadeTime > 0f)
            {
                this.fadeRate -= Time.deltaTime / this.fadeTime;
                if (this.fadeRate <= 0f)
                {
                    this.fadeTime = 0f;
                    this.bgmSource.Stop();
                }
            }
            // Follows the menu's volume changes while playing.
            this.bgmSource.volume = this.volume.Mute ? 0f : this.volume.BGM * Mathf.Max(this.fadeRate, 0f);
        }
    }
}
