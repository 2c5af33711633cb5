/*
 * Reads and writes game settings in the app's default SharedPreferences. Coins, progress, level
 * and the ad flag are stored as strings passed through Crypto with one key, while volumes, names
 * and flags are stored as plain typed values. Each setter stages a change on one shared editor and
 * applies it at once, and each getter reads the preferences again. The encrypted properties also
 * keep their last value in a backing field, which their setters compare against before writing.
 * Some defaults come from IGameHelper, and the constructor needs a current top activity, whose
 * context GetDeviceID also uses.
 */
using System;

using System.Security.Cryptography;

using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Provider;
using Android.Telephony;
using Java.Util;

using KpopQuiz.Core.Services;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

using UUID = Java.Util.UUID;

namespace OneWordQuiz.Droid
{
    public class GameSettings : IGameSettings
    {
        /// <summary>
        /// Every Crypto.Encrypt and Crypto.Decrypt call in this class uses this same value, both
        /// when writing and when reading an encrypted setting.
        /// </summary>
        const string PASSWORD = "<PASSWORD>";

        /// <summary>
        /// These static initializers run once, when the type is first used. IGameHelper must
        /// already be registered with Mvx by then, or Resolve fails and the type cannot initialize.
        /// </summary>
        static int UserCoinsDefault = Mvx.Resolve<IGameHelper>().InitCoins;
        static int ShareCountDefault = Mvx.Resolve<IGameHelper>().ShareCount;
        static int CountdownDefault = Mvx.Resolve<IGameHelper>().FreeCoinsDuration;
        /// <summary>
        /// Captured as text once, at type initialization. A StopTimer value that was never saved
        /// therefore reads back as that moment, not as the current time.
        /// </summary>
        static string StopTimerDefault = DateTimeOffset.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
        ISharedPreferences prefs;
        /// <summary>
        /// One editor lives as long as the instance. Each put stages a change on it, and save
        /// applies everything staged so far.
        /// </summary>
        ISharedPreferencesEditor editor;
        Activity activity;
        
        const string AllowedLevelKeyName = "AllowedLevelSetting";
        const string IsAdsVisibleKeyName = "IsAdsVisibleSetting";
        const string IsFreeCoinsKeyName = "IsFreeCoinsSetting";
        const string MusicVolumeKeyName = "MusicVolumeSetting";
        const string SoundVolumeKeyName = "SoundVolumeSetting";
        const string CountryKeyName = "CountrySetting";
        const string DeviceIDKeyName = "DeviceIDSetting";
        const string PlayerNameKeyName = "PlayerNameSetting";
        const string IsNameAskedKeyName = "IsNameAskedSetting";

        const string AnswersKeyName = "AnswersSetting";
        const string UsageCountKeyName = "UsageCountSetting";
        const string UserCoinsKeyName = "UserCoinsSetting";
        const string ShareCountKeyName = "ShareCountSetting";
        const string QuestionNoKeyName = "QuestionNoSetting";
        const string PurchasedCoinsKeyName = "PurchasedCoinsSetting";
        const string TotalCoinsKeyName = "TotalCoinsSetting";
        const string IsDefaultLanguageKeyName = "IsDefaultLanguageSetting";
        const string CountdownKeyName = "CountdownSetting";
        const string StopTimerKeyName = "StopTimerSetting";

        const int AllowedLevelDefault = 1;
        const bool IsAdsVisibleDefault = true;
        const float MusicVolumeDefault = 1.0f;
        const float SoundVolumeDefault = 1.0f;
        const int CountryDefault = 0;
        const string DeviceIDDefault = "";
        const string PlayerNameDefault = "Player";
        const bool IsNameAskedDefault = false;

        const int AnswersDefault = 0;
        const int UsageCountDefault = 0;
        const bool IsFreeCoinsDefault = false;
        const int QuestionNoDefault = 0;
        const int PurchasedCoinsDefault = 0;
        const int TotalCoinsDefault = 0;
        const bool IsDefaultLanguageDefault = true;

        /// <summary>
        /// These backing fields hold the last value read or written through this instance, not what
        /// is stored. ShareCount and UserCoins start from the IGameHelper defaults, AllowedLevel
        /// starts at 1, the ad flag starts true, and the rest start at 0.
        /// </summary>
        int purchasedCoinsSetting;
        int questionNoSetting;
        int answersSetting;
        int shareCountSetting = ShareCountDefault;
        int userCoinsSetting = UserCoinsDefault;
        int allowedLevelSetting = AllowedLevelDefault;
        bool isAdsVisibleSetting = IsAdsVisibleDefault;
        /// <summary>
        /// Kept only in memory: it is never written to preferences and starts at 0 for each
        /// instance.
        /// </summary>
        int selectedLevelSetting;

        public GameSettings()
        {
            // Throws if no activity is on top at construction. The application context picks the
            // app-wide default preferences file, and the activity is kept for GetDeviceID.
            activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            prefs = PreferenceManager.GetDefaultSharedPreferences(activity.ApplicationContext);
            editor = prefs.Edit();
        }

        void save()
        {
            // Apply commits staged changes to the in-memory preferences at once and writes them to
            // disk in the background, so a getter called right after a setter already sees the new
            // value.
            editor.Apply();
        }

        /// <summary>
        /// All four put helpers follow one pattern. They return true only when the editor call did
        /// not throw, and the plain setters call save only in that case.
        /// </summary>
        bool putInt(string key, int value)
        {
            bool ok = false;
            try
            {
                editor.PutInt(key, value);
                ok = true;
            }
            catch
            {
            }
            return ok;
        }

        bool putFloat(string key, float value)
        {
            bool ok = false;
            try
            {
                editor.PutFloat(key, value);
                ok = true;
            }
            catch
            {
            }
            return ok;
        }

        bool putString(string key, string value)
        {
            bool ok = false;
            try
            {
                editor.PutString(key, value);
                ok = true;
            }
            catch
            {
            }
            return ok;
        }

        bool putBool(string key, bool value)
        {
            bool ok = false;
            try
            {
                editor.PutBoolean(key, value);
                ok = true;
            }
            catch
            {
            }
            return ok;
        }

        /// <summary>
        /// The get helpers return defaultValue when the key is absent. Android throws if a key was
        /// stored with a different type, so the encrypted string keys must never be read through
        /// getInt or getBool.
        /// </summary>
        int getInt(string key, int defaultValue)
        {
            return prefs.GetInt(key, defaultValue);
        }

        float getFloat(string key, float defaultValue)
        {
            return prefs.GetFloat(key, defaultValue);
        }

        string getString(string key, string defaultValue)
        {
            return prefs.GetString(key, defaultValue);
        }

        bool getBool(string key, bool defaultValue)
        {
            return prefs.GetBoolean(key, defaultValue);
        }

        /// <summary>
        /// Builds an identifier from the Android ID, the telephony device id and the SIM serial.
        /// The same three inputs give the same UUID text.
        /// </summary>
        public string GetDeviceID()
        {
            string deviceId, androidId, imei, sim, wifiAddress;
            TelephonyManager manager = (TelephonyManager)activity.BaseContext.GetSystemService(Context.TelephonyService);
            imei = manager.DeviceId;
            sim = manager.SimSerialNumber;

            androidId = Settings.Secure.GetString(activity.ContentResolver, Settings.Secure.AndroidId);

            // Null inputs become empty strings, so GetHashCode below can always be called.
            if (androidId == null) androidId = "";
            if (imei == null) imei = "";
            if (sim == null) sim = "";

            // The high 64 bits are the Android ID's hash, sign-extended from int. The low 64 bits
            // hold the device id's hash in their upper half and the SIM hash in their lower half.
            // The uint cast stops sign extension: a SIM hash of -1 becomes 0x00000000FFFFFFFF
            // instead of all ones, which would overwrite the device id bits in the OR.
            UUID deviceUuid = new UUID(androidId.GetHashCode(), ((long)imei.GetHashCode() << 32) | (uint)sim.GetHashCode());
            // Java's UUID text form is 36 characters of hex digits and hyphens.
            deviceId = deviceUuid.ToString();
            return deviceId;
        }

        public int PurchasedCoinsSetting
        {
            get
            {
                // An absent key gives null, which leads to PurchasedCoinsDefault (0). Otherwise
                // the stored text is decrypted and parsed, and text that is not an int also yields
                // the default.
                var val = prefs.GetString(PurchasedCoinsKeyName, null);
                if (val != null)
                {
                    val = Crypto.Decrypt(val, PASSWORD);
                    int ipurchasedCoinsSetting;
                    if (int.TryParse(val, out ipurchasedCoinsSetting))
                        purchasedCoinsSetting = ipurchasedCoinsSetting;
                    else
                        purchasedCoinsSetting = PurchasedCoinsDefault;
                }
                else
                    purchasedCoinsSetting = PurchasedCoinsDefault;
                return purchasedCoinsSetting;
            }
            set
            {
                {
                    // This compares with the backing field, not the stored value. On a fresh
                    // instance, setting 0 writes nothing because the field already starts at 0,
                    // even if a different count is stored.
                    if (purchasedCoinsSetting != value)
                    {
                        purchasedCoinsSetting = value;
                        // The count is stored as its decimal text, encrypted, under a string key.
                        // For example, 25 is stored as the encrypted form of "25".
                        string strVal = Crypto.Encrypt(purchasedCoinsSetting.ToString(), PASSWORD);
                        editor.PutString(PurchasedCoinsKeyName, strVal);
                        save();
                    }
                }
            }
        }

        public int QuestionNoSetting
        {
            get
            {
                // Follows the same decrypt-then-parse path as PurchasedCoinsSetting and returns 0
                // when nothing usable is stored.
                var val = prefs.GetString(QuestionNoKeyName, null);
                if (val != null)
                {
                    val = Crypto.Decrypt(val, PASSWORD);
                    int iquestionNoSetting;
                    if (int.TryParse(val, out iquestionNoSetting))
                        questionNoSetting = iquestionNoSetting;
                    else
                        questionNoSetting = QuestionNoDefault;
                }
                else
                    questionNoSetting = QuestionNoDefault;
                return questionNoSetting;
            }
            set
            {
                {
                    if (questionNoSetting != value)
                    {
                        questionNoSetting = value;
                        string strVal = Crypto.Encrypt(questionNoSetting.ToString(), PASSWORD);
                        editor.PutString(QuestionNoKeyName, strVal);
                        save();
                    }
                }
            }
        }

        public int ShareCountSetting
        {
            get
            {
                // The fallback is ShareCountDefault from IGameHelper.ShareCount. That is also the
                // field's starting value, so setting that number before any read writes nothing.
                var val = prefs.GetString(ShareCountKeyName, null);
                if (val != null)
                {
                    val = Crypto.Decrypt(val, PASSWORD);
                    int ishareCountSetting;
                    if (int.TryParse(val, out ishareCountSetting))
                        shareCountSetting = ishareCountSetting;
                    else
                        shareCountSetting = ShareCountDefault;
                }
                else
                        shareCountSetting = ShareCountDefault;
                return shareCountSetting;
            }
            
            set
            {
                {
                    if (shareCountSetting != value)
                    {
                        shareCountSetting = value;
                        string strVal = Crypto.Encrypt(shareCountSetting.ToString(), PASSWORD);
                        editor.PutString(ShareCountKeyName, strVal);
                        save();
                    }
                }
            }
        }

        public int UserCoinsSetting
        {
            get
            {
                // Missing or unparsable data gives UserCoinsDefault (IGameHelper.InitCoins), so
                // with no saved value the player starts with that many coins.
                var val = prefs.GetString(UserCoinsKeyName, null);
                if (val != null)
                {
                    val = Crypto.Decrypt(val, PASSWORD);
                    int iuserCoinsSetting;
                    if (int.TryParse(val, out iuserCoinsSetting))
                        userCoinsSetting = iuserCoinsSetting;
                    else
                        userCoinsSetting = UserCoinsDefault;
                }
                else
                        userCoinsSetting = UserCoinsDefault;
                return userCoinsSetting;
            }
            set
            {
                {
                    if (userCoinsSetting != value)
                    {
                        userCoinsSetting = value;
                        // Each change stores the whole new total, not a difference. For example,
                        // spending 10 of 100 stores the encrypted text of "90".
                        string strVal = Crypto.Encrypt(userCoinsSetting.ToString(), PASSWORD);
                        editor.PutString(UserCoinsKeyName, strVal);
                        save();
                    }
                }
            }
        }

        public int AnswersSetting
        {
            get
            {
                // Uses the same stored-string path, falling back to 0.
                var val = prefs.GetString(AnswersKeyName, null);
                if (val != null)
                {
                    val = Crypto.Decrypt(val, PASSWORD);
                    int iAnswersSetting;
                    if (int.TryParse(val, out iAnswersSetting))
                        answersSetting = iAnswersSetting;
                    else
                        answersSetting = AnswersDefault;
                }
                else
                    answersSetting = AnswersDefault;
                return answersSetting;
            }
            
            set
            {
                {
                    if (answersSetting != value)
                    {
                        answersSetting = value;
                        string strVal = Crypto.Encrypt(answersSetting.ToString(), PASSWORD);
                        editor.PutString(AnswersKeyName, strVal);
                        save();
                    }
                }
            }
        }

        public int AllowedLevelSetting
        {
            get
            {
                // Falls back to 1 when nothing is stored or the decrypted text is not an int.
                var val = prefs.GetString(AllowedLevelKeyName, null);
                if (val != null)
                {
                    val = Crypto.Decrypt(val, PASSWORD);
                    int iallowedLevelSetting;
                    if (int.TryParse(val, out iallowedLevelSetting))
                        allowedLevelSetting = iallowedLevelSetting;
                    else
                        allowedLevelSetting = AllowedLevelDefault;
                }
                else
                    allowedLevelSetting = AllowedLevelDefault;
                return allowedLevelSetting;
            }
            set
            {
                {
                    if (allowedLevelSetting != value)
                    {
                        allowedLevelSetting = value;
                        string strVal = Crypto.Encrypt(allowedLevelSetting.ToString(), PASSWORD);
                        editor.PutString(AllowedLevelKeyName, strVal);
                        save();
                    }
                }
            }
        }

        public bool IsAdsVisibleSetting
        {
            get
            {
                // Uses the same path for a bool. bool.ToString writes "True" or "False", and
                // bool.TryParse accepts those in any letter case. Anything else reads as true.
                var val = prefs.GetString(IsAdsVisibleKeyName, null);
                if (val != null)
                {
                    val = Crypto.Decrypt(val, PASSWORD);
                    bool iisAdsVisibleSetting;
                    if (bool.TryParse(val, out iisAdsVisibleSetting))
                        isAdsVisibleSetting = iisAdsVisibleSetting;
                    else
                        isAdsVisibleSetting = IsAdsVisibleDefault;
                }
                else
                    isAdsVisibleSetting = IsAdsVisibleDefault;
                return isAdsVisibleSetting;
            }
            set
            {
                {
                    if (isAdsVisibleSetting != value)
                    {
                        isAdsVisibleSetting = value;
                        string strVal = Crypto.Encrypt(isAdsVisibleSetting.ToString(), PASSWORD);
                        editor.PutString(IsAdsVisibleKeyName, strVal);
                        save();
                    }
                }
            }
        }

        /// <summary>
        /// A plain float preference, not encrypted, that reads 1.0 when unset. SoundManager reads
        /// it when music starts, and 0 keeps PlayMusic from starting.
        /// </summary>
        public float MusicVolumeSetting
        {
            get
            {
                var val = getFloat(MusicVolumeKeyName, MusicVolumeDefault);
                Mvx.Trace("Get MusicVolumeSetting: {0}", val);
                return val;
            }
            set
            {
                Mvx.Trace("Set MusicVolumeSetting: {0}", value);
                // Unlike the encrypted setters, this writes and applies even when the value has
                // not changed.
                if (putFloat(MusicVolumeKeyName, value))
                    save();
            }
        }

        /// <summary>
        /// SoundManager.PlaySound reads this on every play for both channels. SoundPool expects 0.0
        /// to 1.0, and nothing here limits the value.
        /// </summary>
        public float SoundVolumeSetting
        {
            get
            {
                var val = getFloat(SoundVolumeKeyName, SoundVolumeDefault);
                return val;
            }
            set
            {
                if (putFloat(SoundVolumeKeyName, value))
                    save();
            }
        }

        public int CountrySetting
        {
            get
            {
                var val = getInt(CountryKeyName, CountryDefault);
                return val;
            }
            set
            {
                if (putInt(CountryKeyName, value))
                    save();
            }
        }

        /// <summary>
        /// Stored unencrypted, unlike the coin counters, and defaults to 0.
        /// </summary>
        public int UsageCountSetting
        {
            get
            {
                var val = getInt(UsageCountKeyName, UsageCountDefault);
                return val;
            }
            set
            {
                if (putInt(UsageCountKeyName, value))
                    save();
            }
        }

        /// <summary>
        /// Empty when unset. GetDeviceID never writes here; this key holds only what is assigned to
        /// it.
        /// </summary>
        public string DeviceIDSetting
        {
            get
            {
                return getString(DeviceIDKeyName, DeviceIDDefault);
            }
            set
            {
                if (putString(DeviceIDKeyName, value))
                    save();
            }
        }

        public string PlayerNameSetting
        {
            get
            {
                return getString(PlayerNameKeyName, PlayerNameDefault);
            }
            set
            {
                if (putString(PlayerNameKeyName, value))
                    save();
            }
        }

        public bool IsNameAskedSetting
        {
            get
            {
                return getBool(IsNameAskedKeyName, IsNameAskedDefault);
            }
            set
            {
                if (putBool(IsNameAskedKeyName, value))
                    save();
            }
        }

        public bool IsFreeCoinsSetting
        {
            get
            {
                return getBool(IsFreeCoinsKeyName, IsFreeCoinsDefault);
            }
            set
            {
                if (putBool(IsFreeCoinsKeyName, value))
                    save();
            }
        }

        public bool IsDefaultLanguageSetting
        {
            get
            {
                return getBool(IsDefaultLanguageKeyName, IsDefaultLanguageDefault);
            }
            set
            {
                if (putBool(IsDefaultLanguageKeyName, value))
                    save();
            }
        }

        /// <summary>
        /// Never written to preferences; it lasts only as long as this instance.
        /// </summary>
        public int SelectedLevelSetting
        {
            get
            {
                return selectedLevelSetting;
            }
            set
            {
                if (selectedLevelSetting != value)
                    selectedLevelSetting = value;
            }
        }

        /// <summary>
        /// The default is IGameHelper.FreeCoinsDuration, resolved once at type initialization.
        /// </summary>
        public int CountdownSetting
        {
            get
            {
                var val = getInt(CountdownKeyName, CountdownDefault);
                return val;
            }
            set
            {
                if (putInt(CountdownKeyName, value))
                    save();
            }
        }

        public DateTimeOffset StopTimerSetting
        {
            get
            {
                // Written with ToString and read with Parse, both in the invariant culture, so a
                // change of the device's language or region doesn't change the text. The text keeps
                // whole seconds and the offset, so a value at 12:00:00.750 reads back as 12:00:00.
                var val = DateTimeOffset.Parse(getString(StopTimerKeyName, StopTimerDefault), System.Globalization.CultureInfo.InvariantCulture);
                return val;
            }
            set
            {
                if (putString(StopTimerKeyName, value.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                    save();
            }
        }
    }
}
