// Stand-in for SmartLocalization: LanguageManager loads a language's data file, shipped with the game as
// Resources/Languages/<code>.txt (one key=value a line), and answers its texts by key.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
    }

    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance => instance ?? (instance = new LanguageManager());

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public void ChangeLanguage(string languageCode)
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", languageCode + ".txt"));
            texts.Clear();
            foreach (string line in lines)
            {
                int split = line.IndexOf('=');
                if (split > 0) texts[line.Substring(0, split)] = line.Substring(split + 1);
            }
            CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = languageCode };
        }

        /// <summary>The text for the key in the loaded language, or null when it has none.</summary>
        public string GetTextValue(string key) => texts.TryGetValue(key, out string value) ? value : null;
    }
}
