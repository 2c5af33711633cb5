/*
 * Level-selection screen. It holds five bindable flags, one for each level, each raising
 * PropertyChanged when set, and a command that records the chosen level in settings and then opens
 * the game screen. There GameViewModel reads the level back from SelectedLevelSetting.
 */
using MvvmCross.Core.ViewModels;
using KpopQuiz.Core.Services;

namespace KpopQuiz.Core.ViewModels
{
	public class LevelsViewModel : MvxViewModel
	{
		readonly IGameSettings settings;
		readonly IGameHelper gameHelper;
		bool isLevel1Allowed, isLevel2Allowed, isLevel3Allowed, isLevel4Allowed, isLevel5Allowed;

		public LevelsViewModel(IGameSettings settings, IGameHelper gameHelper)
		{
			this.settings = settings;
			this.gameHelper = gameHelper;
		}

		public bool IsLevel1Allowed { get { return isLevel1Allowed; } set { isLevel1Allowed = value; RaisePropertyChanged(); } }
		public bool IsLevel2Allowed { get { return isLevel2Allowed; } set { isLevel2Allowed = value; RaisePropertyChanged(); } }
		public bool IsLevel3Allowed { get { return isLevel3Allowed; } set { isLevel3Allowed = value; RaisePropertyChanged(); } }
		public bool IsLevel4Allowed { get { return isLevel4Allowed; } set { isLevel4Allowed = value; RaisePropertyChanged(); } }
		public bool IsLevel5Allowed { get { return isLevel5Allowed; } set { isLevel5Allowed = value; RaisePropertyChanged(); } }

		public bool IsFromDialogBox { get; set; }

		/// <summary>Plays the level given as a word ("one".."five").</summary>
		public IMvxCommand PlayLevelCommand
		{
			get
			{
				// A new command object is built on every read of the property. The setting is
				// written before ShowViewModel, and GameViewModel reads SelectedLevelSetting each
				// time it needs the level rather than caching it, so the game screen sees the new
				// choice.
				return new MvxCommand<string>(level =>
				{
					settings.SelectedLevelSetting = gameHelper.ParamToInt(level);
					ShowViewModel<GameViewModel>();
				});
			}
		}
	}
}
