/*
 * Platform audio: music tracks and short sounds addressed by name and loaded from name-to-number
 * maps, each with its own volume.
 */
using System.Collections.Generic;

namespace KpopQuiz.Core.Services
{
	public interface ISoundManager
	{
		void PlayMusic(string music);
		void PauseMusic(string music);
		void DisposeMusic(string music);
		void DisposeAllMusic();
		void AdjustMusicVolume(float vol);
		bool PlaySound(string sound);
		/// <summary>
		/// GameViewModel passes its 0 to 100 slider value divided by 100, so a value from 0 to 1.
		/// </summary>
		void AdjustSoundVolume(float vol);
		void LoadAllSounds(Dictionary<string, int> soundlist);
		void ClearAllSounds();
		void LoadAllMusic(Dictionary<string, int> musiclist);
	}
}
