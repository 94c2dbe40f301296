/*
 * Translates interface texts between Chinese and English through one shared instance. The
 * constructor picks the culture from the setup ini's language entry, where a value starting with
 * "en" gives en-US and anything else gives zh-CN. It then loads Chinese-to-English pairs from the
 * language pack. GetResoucesString and Tr translate only while the culture is not Chinese.
 * ChangeCulture and ForceLanguageChanged set the thread UI cultures and raise LanguageChanged so
 * listeners can refresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Servo.BaseTool.Tools;

namespace Servo.BaseTool
{
    /// <summary>
    /// 语言EN和CH转换. Texts are keyed by their Chinese form; the English ones come from
    /// config/LanguagePack.xml. The language at start is [General] language of the setup ini.
    /// </summary>
    public class LanguageManager
    {
        public static LanguageManager Instance { get; } = new();

        public event EventHandler LanguageChanged;

        private readonly Dictionary<string, string> _enTexts = new();

        private string _culture;

        /// <summary>
        /// Only a "zh" prefix, in any case, counts as Chinese, so every other culture is treated as
        /// English.
        /// </summary>
        public bool IsCn => _culture.StartsWith("zh", StringComparison.OrdinalIgnoreCase);

        public bool IsEn => !IsCn;

        private LanguageManager()
        {
            var lang = InIHelper.ReadString("General", "language", "zh", ConstValue.SetupIniFile);
            _culture = lang.StartsWith("en", StringComparison.OrdinalIgnoreCase) ? "en-US" : "zh-CN";
            var pack = XmlHelper.LoadList<LanguagePackage>(ConstValue.LanguagePackFile);
            if (pack == null) return;
            foreach (var item in pack)
            {
                // Entries with an empty Chinese text are skipped, and for a duplicate key the
                // first entry wins.
                if (!string.IsNullOrEmpty(item.CH_String) && !_enTexts.ContainsKey(item.CH_String))
                    _enTexts.Add(item.CH_String, item.EN_String);
            }
        }

        /// <summary>
        /// Text in the current language; a key without a translation comes back as it is.
        /// </summary>
        public string GetResoucesString(string key)
        {
            if (string.IsNullOrEmpty(key) || IsCn) return key;
            // An empty English text also falls back to the Chinese key.
            return _enTexts.TryGetValue(key, out var en) && !string.IsNullOrEmpty(en) ? en : key;
        }

        public string Tr(string key) => GetResoucesString(key);

        public void ChangeCulture(string culture)
        {
            if (string.IsNullOrEmpty(culture)) return;
            _culture = culture;
            ForceLanguageChanged();
        }

        public void ForceLanguageChanged()
        {
            // An unknown culture name makes CultureInfo throw here, before the event is raised.
            var info = new CultureInfo(_culture);
            Thread.CurrentThread.CurrentUICulture = info;
            CultureInfo.DefaultThreadCurrentUICulture = info;
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class LanguagePackage
    {
        public string CH_String { get; set; }
        public string EN_String { get; set; }
    }
}
