/*
 * Plays short effects through one SoundPool and tracks through one MediaPlayer per name, reading
 * volumes from IGameSettings each time something starts. LoadAllSounds and LoadAllMusic fill the
 * two name-keyed dictionaries first. PlayMusic, PauseMusic and DisposeMusic throw for a name that
 * was never loaded or was disposed, while PlaySound returns false instead.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Media;

using KpopQuiz.Core.Services;

using MvvmCross.Platform;

namespace OneWordQuiz.Droid
{
    public class SoundManager : ISoundManager
    {
        public string DeviceModel { get; set; }
        Dictionary<string, int> sounds = new Dictionary<string, int>();
        Dictionary<string, MediaPlayer> musicList = new Dictionary<string, MediaPlayer>();

        public Dictionary<string, int> Sounds
        {
            get
            {
                return sounds;
            }
        }
        Context context;
        SoundPool soundPool;
        IGameSettings settings;

        public SoundManager(Context context)
        {
            this.context = context;
            // Allows up to 10 simultaneous streams on the music stream type. The last argument is
            // the source quality, 0.
            soundPool = new SoundPool(10, Android.Media.Stream.Music, 0);
            settings = Mvx.Resolve<IGameSettings>();
        }

        public void PlayMusic(string music)
        {
            // Volume is read only when a track starts, so a later AdjustMusicVolume changes the
            // stored setting, not a player that is already running. Starting always rewinds to
            // position 0.
            if (settings.MusicVolumeSetting > 0f && !musicList[music].IsPlaying)
            {
                musicList[music].SetVolume(settings.MusicVolumeSetting, settings.MusicVolumeSetting);
                // Only the track keyed "sneakycat" loops. For the A0001 model, Looping is left as
                // the player already has it.
                if (DeviceModel != "A0001")
                    musicList[music].Looping = music == "sneakycat";
                musicList[music].SeekTo(0);
                musicList[music].Start();
            }
        }

        public void PauseMusic(string music)
        {
            if (musicList[music].IsPlaying)
            {
                musicList[music].Pause();
            }
        }

        public void DisposeMusic(string music)
        {
            musicList[music].Dispose();
            musicList.Remove(music);
        }

        public void DisposeAllMusic()
        {
            foreach (var mList in musicList)
            {
                musicList[mList.Key].Dispose();
            }
            musicList.Clear();
        }

        public void AdjustMusicVolume(float vol)
        {
            settings.MusicVolumeSetting = vol;
        }

        public bool PlaySound(string sound)
        {
            try
            {
                // Priority 1 and loop 0 play the sound once at normal rate 1. An unknown name
                // throws KeyNotFoundException, which is caught below.
                soundPool.Play(sounds[sound], settings.SoundVolumeSetting, settings.SoundVolumeSetting, 1, 0, 1);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void AdjustSoundVolume(float vol)
        {
            settings.SoundVolumeSetting = vol;
        }

        public void LoadAllSounds(Dictionary<string, int> soundlist)
        {
            foreach (var sList in soundlist)
            {
                if (!sounds.ContainsKey(sList.Key))
                {
                    // SoundPool.Load returns an id at once and loads in the background. Names
                    // already present are skipped.
                    sounds.Add(sList.Key, soundPool.Load(context, sList.Value, 1));
                }
            }
        }

        public void ClearAllSounds()
        {
            foreach (var sound in sounds.Values)
                soundPool.Unload(sound);
            sounds.Clear();

        }

        public void LoadAllMusic(Dictionary<string, int> musiclist)
        {
            foreach (var mList in musiclist)
            {
                if (!musicList.ContainsKey(mList.Key))
                {
                    musicList.Add(mList.Key, MediaPlayer.Create(context, mList.Value)); 
                }
            }
        }
    }
}
