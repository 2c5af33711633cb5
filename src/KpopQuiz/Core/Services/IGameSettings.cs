/*
 * The player's saved state and preferences, which view models read and write as plain properties.
 */
using System;

namespace KpopQuiz.Core.Services
{
	public interface IGameSettings
	{
		string GetDeviceID();
		int PurchasedCoinsSetting { get; set; }
		int QuestionNoSetting { get; set; }
		int ShareCountSetting { get; set; }
		int UserCoinsSetting { get; set; }
		/// <summary>
		/// GameViewModel sets this to the level plus one when the last question of a level is
		/// passed.
		/// </summary>
		int AllowedLevelSetting { get; set; }
		bool IsAdsVisibleSetting { get; set; }
		float MusicVolumeSetting { get; set; }
		float SoundVolumeSetting { get; set; }
		int UsageCountSetting { get; set; }
		bool IsDefaultLanguageSetting { get; set; }
		int SelectedLevelSetting { get; set; }
		int CountdownSetting { get; set; }
		DateTimeOffset StopTimerSetting { get; set; }
	}
}
