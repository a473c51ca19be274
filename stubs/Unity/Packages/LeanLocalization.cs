// Stand-in for Lean Localization (Lean.Localization, Lean.Common): the current language, and phrases read from the app's phrase files (src/Phrases/<Language>.txt).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Lean.Common
{
    internal static class Unused { }
}

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        static readonly Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();

        public static string CurrentLanguage { get; set; } = "Vietnamese";

        /// <summary>The phrase named in the current language, or the fallback when it has none.</summary>
        public static string GetTranslationText(string name, string fallback = null, bool replaceTokens = true)
        {
            return Phrases(Path.Combine(PhrasesFolder(), CurrentLanguage + ".txt")).TryGetValue(name, out string text) ? text : fallback;
        }

        // One "key = value" per line; the value is the text after the first " = ".
        static Dictionary<string, string> Phrases(string file)
        {
            if (files.TryGetValue(file, out Dictionary<string, string> phrases)) return phrases;
            phrases = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int at = line.IndexOf(" = ", StringComparison.Ordinal);
                    if (at > 0) phrases[line.Substring(0, at).Trim()] = line.Substring(at + 3);
                }
            }
            files[file] = phrases;
            return phrases;
        }

        // LEAN_PHRASES_DIR, else the nearest src/Phrases above the program's folder.
        static string PhrasesFolder()
        {
            string folder = Environment.GetEnvironmentVariable("LEAN_PHRASES_DIR");
            if (!string.IsNullOrEmpty(folder)) return folder;
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", "Phrases");
                if (Directory.Exists(candidate)) return candidate;
            }
            return Path.Combine("src", "Phrases");
        }
    }
}
