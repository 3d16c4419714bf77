/*
 * Plays background music from a playlist and one-shot sounds from a sound list, each through its
 * own AudioSource that is created on first use as a child of this object. Background play is
 * driven by Update: while the component is enabled, any frame in which the playlist source is idle
 * calls NextSong. NextSong picks a shuffled or sequential song and hands it to PlaySong, which
 * stores the index just after that song. Disabling the component stops the playlist from
 * advancing, and OnAppStart enables it only when isPlayOnStart is set and the playlist has songs.
 * Item volumes are offsets added to the list's base volume, with the sum clamped to 0..1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace CalsaLio
{
    [System.Serializable]
    public class GAudioItem
    {
        public AudioClip clip;
        public bool isDynamicAudio;
        /// <summary>
        /// An offset from -1 to 1 that is added to playlistVolume or soundVolume; the sum is
        /// clamped to 0..1.
        /// </summary>
        [Range(-1,1f)]
        public float volume;
        public AudioMixerGroup mixerGroup;
        public string name=string.Empty;
        public string uri=string.Empty;
    }

    public class GCAudio : GCService
    {
        [Header("+-- Background Music Setting--------------")]
        public bool isPlayOnStart;
        public bool isLoop;
        public bool isShuffle;
        /// <summary>
        /// These are static, so every GCAudio shares the same two sources, which are parented under
        /// whichever instance created them first.
        /// </summary>
        private static AudioSource _soundAudioSource;
        private static AudioSource _playlistAudioSource;
        [Range(0f, 1f)]
        public float playlistVolume = 0.5f;
        private int _playListIndex;
        [SerializeField, HideInInspector]
        public List<GAudioItem> playlist = new List<GAudioItem>();

        [Range(0f, 1f), Header("+-- Sounds Setting------------------------")]
        public float soundVolume = 0.8f;
        [SerializeField, HideInInspector]
        public List<GAudioItem> sounds = new List<GAudioItem>();

        public AudioSource SoundSource
        {
            get
            {
                if (null == _soundAudioSource)
                {
                    _soundAudioSource = new GameObject("__soundCenter").AddComponent<AudioSource>();
                    _soundAudioSource.transform.parent = transform;
                    _soundAudioSource.playOnAwake = false;
                }
                return _soundAudioSource;
            }
        }

        private AudioSource PlaylistSource
        {
            get
            {
                if (null == _playlistAudioSource)
                {
                    _playlistAudioSource = new GameObject("__playList").AddComponent<AudioSource>();
                    _playlistAudioSource.playOnAwake = false;
                    _playlistAudioSource.transform.parent = transform;
                }
                return _playlistAudioSource;
            }
        }
        /// <summary>
        /// Disables Update first, so nothing plays unless isPlayOnStart is set and there is at
        /// least one song.
        /// </summary>
        protected override void OnAppStart(GCPlay sender)
        {
            base.OnAppStart(sender);
            enabled = false;
            if (playlist.Count == 0)
            {
                Log("No song");
            }
            if (isPlayOnStart && playlist.Count > 0)
            {
                enabled = true;
            }
        }

        private void Update()
        {
            // This also fires when a song ends on its own, so the next song starts in the first
            // frame the source is idle.
            if (!PlaylistSource.isPlaying)
            {
                NextSong();
            }
        }

        public void PlayPlaylist()
        {
            // As at start, an empty playlist stays off: NextSong has no song to pick.
            enabled = playlist.Count > 0;
        }

        public void NextSong()
        {
            if (isShuffle)
            {
                Log("Shuffle...");
                // Random.Range with int bounds excludes the upper bound, giving 0..Count-1, so the
                // same song can come up twice in a row.
                _playListIndex = Random.Range(0, playlist.Count);
                PlaySong(playlist[_playListIndex]);
            }
            else
            {
                // Sequential mode plays the current index, and PlaySong moves it past that song.
                // Past the end, it wraps to 0 when isLoop is set. Otherwise the component disables
                // itself and playback stops.
                if (_playListIndex >= playlist.Count)
                {
                    if (!isLoop)
                    {
                        Log("No loop: index:{0}, Length: {1}", _playListIndex, playlist.Count);
                        enabled = false;
                        return;
                    }
                    _playListIndex = 0;
                }
                PlaySong(playlist[_playListIndex]);
            }

        }

        public void PlaySong(GAudioItem audioItem)
        {
            if (PlaylistSource.isPlaying)
            {
                PlaylistSource.Stop();
            }
            // Setting the index past this item lets NextSong continue after it. An item that is
            // not in the playlist (IndexOf gives -1) resets the index to 0.
            _playListIndex = playlist.IndexOf(audioItem) + 1;
            Log("Play Song: {0}", audioItem.name);
            // For example, an item volume of -0.2 with playlistVolume 0.5 plays at 0.3, while 0.8
            // gives 1.3, which is clamped to 1.
            PlaylistSource.volume = Mathf.Clamp01(audioItem.volume + playlistVolume);
            PlaylistSource.clip = audioItem.clip;
            PlaylistSource.outputAudioMixerGroup = audioItem.mixerGroup;
            PlaylistSource.Play();
        }

        /// <summary>
        /// Calling Play on the single sound source restarts it, so a new sound cuts off one that is
        /// still playing.
        /// </summary>
        public void PlaySound(GAudioItem audioItem)
        {
            SoundSource.volume = Mathf.Clamp01(audioItem.volume + soundVolume);
            SoundSource.clip = audioItem.clip;
            SoundSource.outputAudioMixerGroup = audioItem.mixerGroup;
            SoundSource.Play();
        }

        /// <summary>
        /// Keeps the source's previous volume and mixer group.
        /// </summary>
        public void PlaySoundClip(AudioClip clip)
        {
            SoundSource.clip = clip;
            SoundSource.Play();
        }
        public void PlaySongClip(AudioClip clip)
        {
            // PlaySong overwrites this with IndexOf + 1, which is also 0 for an item outside the
            // playlist, so if the component is enabled, NextSong starts from the first song after
            // the clip ends.
            _playListIndex = 0;
            PlaySong(new GAudioItem() { clip = clip });
        }

        /// <summary>
        /// Plays the first item whose name matches; an unknown name is ignored without a warning,
        /// unlike in PlaySound(string).
        /// </summary>
        public void PlaySong(string name)
        {
            foreach (var songItem in playlist)
            {
                if (songItem.name == name)
                {
                    PlaySong(songItem);
                    return;
                }
            }
        }

        /// <summary>
        /// Indices out of range are ignored.
        /// </summary>
        public void PlaySong(int index)
        {
            if (index >= 0 && index < playlist.Count)
            {
                PlaySong(playlist[index]);
            }
        }

        public void PlaySound(int index)
        {
            if (index >= 0 && index < sounds.Count)
            {
                PlaySound(sounds[index]);
            }
        }

        public void PlaySound(string name)
        {
            foreach (var soundItem in sounds)
            {
                if (soundItem.name == name)
                {
                    PlaySound(soundItem);
                    return;
                }
            }
            LogWarn("Not found audio: {0}", name);
        }

        public void MuteSound(bool muted = true)
        {
            SoundSource.mute = muted;
        }

        public void MutePlaylist(bool muted = true)
        {
            PlaylistSource.mute = muted;
        }

        public void MuteAll(bool muted = true)
        {
            MutePlaylist(muted);
            MuteSound(muted);
        }

        /// <summary>
        /// Sets the source to the clamped base volume with no item offset; the next PlaySound
        /// applies the item's offset again.
        /// </summary>
        public void SetSoundVolume(float volumePercent)
        {
            soundVolume = volumePercent;
            SoundSource.volume = Mathf.Clamp01(soundVolume);
        }
        
        public void SetPlaylistVolume(float volumePercent)
        {
            playlistVolume = volumePercent;
            PlaylistSource.volume = Mathf.Clamp01(volumePercent);
        }
    }
}
