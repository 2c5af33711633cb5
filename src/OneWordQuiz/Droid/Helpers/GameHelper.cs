/*
 * Supplies the game's fixed tuning numbers through the shared game-helper interface. These are
 * starting coins, hint prices, free-coin amounts and interval, coin pack sizes, share rewards, and
 * the number and size of levels. Nothing changes after construction, so every getter returns a
 * constant. Three lookups turn a level number into its resource name and image count, and turn a
 * spelled-out word into an integer. Level numbers are only valid from one to five, and unknown
 * inputs fall back to fixed defaults instead of throwing.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using KpopQuiz.Core.Services;

namespace OneWordQuiz.Droid.Helpers
{
    public class GameHelper : IGameHelper
    {
        #region variable constants
        /// <summary>
        /// Must match the five cases in GetLevelName and GetLevelImageCount. A sixth level needs a
        /// new case in both, or it gets level1's name and a count of 0.
        /// </summary>
        private int totalLevels = 5;
        private int initCoins = 400;
        private int exposeALetterCoins = 40;
        private int removeLettersCoins = 80;
        private int solveQuestionCoins = 160;
        private int freeCoins = 80;
        /// <summary>
        /// The unit is seconds: 24 × 60 × 60 = 86400.
        /// </summary>
        private int freeCoinsDuration = 86400; //int 24 hours
        private int awardedCoins = 5;
        /// <summary>
        /// Coin pack sizes from smallest to largest, exposed in this order as CoinsForSale1 to
        /// CoinsForSale6.
        /// </summary>
        private int coinsForSale1 = 350;
        private int coinsForSale2 = 750;
        private int coinsForSale3 = 2000;
        private int coinsForSale4 = 4500;
        private int coinsForSale5 = 12500;
        private int coinsForSale6 = 50000;
        private int freeCoinsForShare = 350;
        private int shareCount = 5;


        /// <summary>
        /// Each level holds 50 images, so all five levels hold 250.
        /// </summary>
        private const int imageCountlevel1 = 50;
        private const int imageCountlevel2 = 50;
        private const int imageCountlevel3 = 50;
        private const int imageCountlevel4 = 50;
        private const int imageCountlevel5 = 50;


        private string vungleDuration = "15";
        #endregion

        /// <summary>
        /// Returns solveQuestionCoins, so this reward always equals the price of solving a
        /// question, 160. Changing one changes both.
        /// </summary>
        public int VungleRewardAmount
        {
            get { return solveQuestionCoins; }
        }

        public string VungleDuration
        {
            get { return vungleDuration; }
        }

        public int TotalLevels
        {
            get { return totalLevels; }
        }

        public int InitCoins
        {
            get
            {
                return initCoins;
            }
        }

        public int ExposeALetterCoins
        {
            get
            {
                return exposeALetterCoins;
            }
        }

        public int RemoveLettersCoins
        {
            get
            {
                return removeLettersCoins;
            }
        }

        public int SolveQuestionCoins
        {
            get
            {
                return solveQuestionCoins;
            }
        }

        public int FreeCoins
        {
            get
            {
                return freeCoins;
            }
        }

        public int FreeCoinsDuration
        {
            get
            {
                return freeCoinsDuration;
            }
        }

        public int AwardedCoins
        {
            get
            {
                return awardedCoins;
            }
        }

        public int CoinsForSale1
        {
            get
            {
                return coinsForSale1;
            }
        }

        public int CoinsForSale2
        {
            get
            {
                return coinsForSale2;
            }
        }

        public int CoinsForSale3
        {
            get
            {
                return coinsForSale3;
            }
        }

        public int CoinsForSale4
        {
            get
            {
                return coinsForSale4;
            }
        }

        public int CoinsForSale5
        {
            get
            {
                return coinsForSale5;
            }
        }

        public int CoinsForSale6
        {
            get
            {
                return coinsForSale6;
            }
        }

        public int FreeCoinsForShare
        {
            get
            {
                return freeCoinsForShare;
            }
        }

        public int ShareCount
        {
            get
            {
                return shareCount;
            }
        }

        /// <summary>
        /// Any number outside one to five, including 0 and negatives, falls back to "level1".
        /// GetLevelImageCount returns 0 for the same input, so a caller can get level1's name with
        /// a count of 0.
        /// </summary>
        public string GetLevelName(int level)
        {
            switch (level)
            {
                case 1: return "level1";
                case 2: return "level2";
                case 3: return "level3";
                case 4: return "level4";
                case 5: return "level5";
                default: return "level1";
            }
        }

        public int GetLevelImageCount(int level)
        {
            switch (level)
            {
                case 1: return imageCountlevel1;
                case 2: return imageCountlevel2;
                case 3: return imageCountlevel3;
                case 4: return imageCountlevel4;
                case 5: return imageCountlevel5;
                default: return 0;
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive on lowercase words. Compound numbers have no
        /// separator: "twentyone" gives 21, while "twenty-one", "Twenty" or null reach the default
        /// and give 1. Above 27 every input also gives 1, so a 1 result cannot be told apart from
        /// an unknown word.
        /// </summary>
        public int ParamToInt(string param)
        {
            switch (param)
            {
                case "one":   return 1;
			    case "two": return 2;
			    case "three": return 3;
			    case "four": return 4;
			    case "five": return 5;
			    case "six": return 6;
			    case "seven": return 7;
			    case "eight": return 8;
			    case "nine": return 9;
			    case "ten": return 10;
			    case "eleven": return 11;
			    case "twelve": return 12;
			    case "thirteen": return 13;
			    case "fourteen": return 14;
			    case "fifteen": return 15;
			    case "sixteen": return 16;
			    case "seventeen": return 17;
			    case "eighteen": return 18;
			    case "nineteen": return 19;
			    case "twenty": return 20;
                case "twentyone": return 21;
                case "twentytwo": return 22;
                case "twentythree": return 23;
                case "twentyfour": return 24;
                case "twentyfive": return 25;
                case "twentysix": return 26;
                case "twentyseven": return 27;
                default:	return 1;
            }
        }
    }
}
