using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using KpopQuiz.Core.Helpers;
using KpopQuiz.Core.Services;

namespace KpopQuiz.Core.ViewModels
{
	/// <summary>
	/// The questions of the selected level, the letter tiles of the current one, the player's answer
	/// and the coins. Question i of level L follows the questions of the levels before it in AllQuestions; its answer is
	/// AllAnswers[levelL_(i + 1)].
	/// </summary>
	public class GameViewModel : MvxViewModel
	{
		const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		static readonly Random random = new Random();

		readonly IGameSettings settings;
		readonly IGameHelper gameHelper;
		readonly IQuestions questions;
		readonly IAnswers answers;
		readonly ISoundManager soundManager;

		List<string> scrambledAnswer = new List<string>();
		string userAnswer;
		bool isWrongAnswer;
		readonly HashSet<int> exposed = new HashSet<int>();

		public GameViewModel(IGameSettings settings, IGameHelper gameHelper, IQuestions questions, IAnswers answers, ISoundManager soundManager)
		{
			this.settings = settings;
			this.gameHelper = gameHelper;
			this.questions = questions;
			this.answers = answers;
			this.soundManager = soundManager;
		}

		int level { get { return settings.SelectedLevelSetting; } }

		string joinedAnswer { get { return string.Join("", CurrentAnswer); } }

		public int QuestionNo
		{
			get { return settings.QuestionNoSetting; }
			set { settings.QuestionNoSetting = value; RaisePropertyChanged(); }
		}

		public int GetLevelImageCount { get { return gameHelper.GetLevelImageCount(level); } }

		public List<List<string>> LevelAnswers
		{
			get
			{
				return Enumerable.Range(1, GetLevelImageCount)
					.Select(i => answers.AllAnswers[gameHelper.GetLevelName(level) + "_" + i]).ToList();
			}
		}

		public List<string> CurrentAnswer { get; private set; }

		public string CurrentFileName { get; private set; }

		public List<string> ScrambledAnswer
		{
			get { return scrambledAnswer; }
			set { scrambledAnswer = value; RaisePropertyChanged(); }
		}

		/// <summary>One character a slot, a space where the slot is empty.</summary>
		public string UserAnswer
		{
			get { return userAnswer; }
			set { userAnswer = value; RaisePropertyChanged(); }
		}

		public bool IsWrongAnswer
		{
			get { return isWrongAnswer; }
			set { isWrongAnswer = value; RaisePropertyChanged(); }
		}

		public bool IsHintClicked { get; set; }

		public bool LettersRemoved { get; set; }

		public List<string> AnswerRemoveLetters { get; set; }

		/// <summary>
		/// The next question's text, with new tiles and an empty answer; null when the level is done,
		/// which allows the next level and starts its questions from the first.
		/// </summary>
		public string GetQuestion()
		{
			int questionNo = QuestionNo;
			if (questionNo >= GetLevelImageCount)
			{
				settings.AllowedLevelSetting = level + 1;
				QuestionNo = 0;
				return null;
			}
			CurrentFileName = gameHelper.GetLevelName(level) + "_" + (questionNo + 1);
			CurrentAnswer = answers.AllAnswers[CurrentFileName];
			var tiles = joinedAnswer.Select(c => c.ToString()).ToList();
			while (tiles.Count < answers.TextViewCount)
				tiles.Add(Letters[random.Next(Letters.Length)].ToString());
			tiles.Shuffle();
			exposed.Clear();
			LettersRemoved = false;
			IsWrongAnswer = false;
			UserAnswer = new string(' ', joinedAnswer.Length);
			ScrambledAnswer = tiles;
			return questions.AllQuestions[Enumerable.Range(1, level - 1).Sum(gameHelper.GetLevelImageCount) + questionNo];
		}

		public bool CheckAnswer()
		{
			return UserAnswer.Replace(" ", "") == joinedAnswer;
		}

		int letterIndex(string letter)
		{
			var answer = joinedAnswer;
			for (int i = 0; i < answer.Length; i++)
				if (answer[i].ToString() == letter && !exposed.Contains(i))
					return i;
			return -1;
		}

		public bool CheckLetterInAnswer(string letter)
		{
			return letterIndex(letter) != -1;
		}

		/// <summary>The first position of the letter not yet exposed, now exposed; -1 where there is none.</summary>
		public int GetLetterIndexInAnswer(string letter)
		{
			int index = letterIndex(letter);
			if (index != -1)
				exposed.Add(index);
			return index;
		}

		public List<string> AnswerExcludingExposed
		{
			get { return joinedAnswer.Where((c, i) => !exposed.Contains(i)).Select(c => c.ToString()).ToList(); }
		}

		/// <summary>False for a letter of the answer (using it up), true for one that can go.</summary>
		public bool HideTextView(string letter)
		{
			return !AnswerRemoveLetters.Remove(letter);
		}

		public int UserCoins
		{
			get { return settings.UserCoinsSetting; }
			set { settings.UserCoinsSetting = value; RaisePropertyChanged(); }
		}

		public int PurchasedCoins
		{
			get { return settings.PurchasedCoinsSetting; }
			set { settings.PurchasedCoinsSetting = value; RaisePropertyChanged(); }
		}

		public int ShareCountSetting
		{
			get { return settings.ShareCountSetting; }
			set { settings.ShareCountSetting = value; RaisePropertyChanged(); }
		}

		/// <summary>0 to 100 for the slider; stored as 0 to 1.</summary>
		public int SoundVolume
		{
			get { return (int)Math.Round(settings.SoundVolumeSetting * 100); }
			set { soundManager.AdjustSoundVolume(value / 100f); RaisePropertyChanged(); }
		}

		public int ExposeALetterCoins { get { return gameHelper.ExposeALetterCoins; } }
		public int RemoveLettersCoins { get { return gameHelper.RemoveLettersCoins; } }
		public int SolveQuestionCoins { get { return gameHelper.SolveQuestionCoins; } }
		public int FreeCoins { get { return gameHelper.FreeCoins; } }
		public int AwardedCoins { get { return gameHelper.AwardedCoins; } }
		public int FreeCoinsForShare { get { return gameHelper.FreeCoinsForShare; } }
		public int CoinsForSale1 { get { return gameHelper.CoinsForSale1; } }
		public int CoinsForSale2 { get { return gameHelper.CoinsForSale2; } }
		public int CoinsForSale3 { get { return gameHelper.CoinsForSale3; } }
		public int CoinsForSale4 { get { return gameHelper.CoinsForSale4; } }
		public int CoinsForSale5 { get { return gameHelper.CoinsForSale5; } }
		public int CoinsForSale6 { get { return gameHelper.CoinsForSale6; } }

		public void Back()
		{
			Close(this);
		}
	}
}
