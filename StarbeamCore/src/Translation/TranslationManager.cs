/*
 * Looks up translated UI strings from the assembly's embedded Strings resources for one current
 * culture. It also supplies per-language layout hints: line length, whether the script is
 * symbolic, and a font name suffix. A shared instance is reached through CurrentInstance, which
 * creates it on first read. ChangeLanguage updates the culture used by every later lookup and
 * notifies subscribers.
 */
using System.Reflection;
using System.Resources;
using System.Globalization;

using Microsoft.Xna.Framework.Input;

namespace StarbeamCore.Translation
{
    public class TranslationManager
    {
        private static TranslationManager _currentinstance;

        /// <summary>
        /// The first read creates a manager for the thread's current culture; assigning a different
        /// instance replaces the shared one for all later reads.
        /// </summary>
        public static TranslationManager CurrentInstance
        {
            get
            {
                if (_currentinstance == null)
                {
                    _currentinstance = new TranslationManager();
                }
                return _currentinstance;
            }
            set
            {
                _currentinstance = value;
            }
        }

        public delegate void OnLanguageChangedDelegate(CultureInfo culture);
        public event OnLanguageChangedDelegate OnLanguageChangedEvent;

        private ResourceManager _resourcemanager;

        private CultureInfo _culture;

        /// <summary>
        /// Unlike the culture overload, this keeps the thread's CurrentCulture as it is and only
        /// records it.
        /// </summary>
        public TranslationManager()
        {
            _resourcemanager = new ResourceManager("StarbeamCore.Translation.Strings", typeof(TranslationManager).GetTypeInfo().Assembly);
            _culture = CultureInfo.CurrentCulture;
        }

        public TranslationManager(CultureInfo culture)
        {
            _resourcemanager = new ResourceManager("StarbeamCore.Translation.Strings", typeof(TranslationManager).GetTypeInfo().Assembly);
            _culture = culture;
            CultureInfo.CurrentCulture = culture;
        }

        public string CurrentCultureName
        {
            get
            {
                return _culture.Name;
            }
        }

        /// <summary>
        /// Matches full culture names exactly, so a neutral culture such as ja, or another region,
        /// gets the default of 50.
        /// </summary>
        public int MaxCharactersPerLineForLanguage
        {
            get
            {
                switch (_culture.Name)
                {
                    case "ja-JP":
                        // Japanese characters print larger than English characters, max number per line is different.
                        return 30;
                    case "hi-IN":
                        return 30;
                    default:
                        return 50;
                }
            }
        }

        /// <summary>
        /// Only ja-JP counts; hi-IN shares its shorter line length but is reported as not symbolic.
        /// </summary>
        public bool IsSymbolicLanguage
        {
            get
            {
                if (_culture.Name == "ja-JP")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sets the thread culture before storing and raising it, so handlers see both the field
        /// and CultureInfo.CurrentCulture already changed.
        /// </summary>
        public void ChangeLanguage(CultureInfo culture)
        {
            CultureInfo.CurrentCulture = culture;
            _culture = culture;
            // Run the event delegate to notify anything registered to receive it.
            OnLanguageChangedEvent?.Invoke(_culture);
        }

        public string Translate(string text)
        {
            // GetString returns null when the key has no entry in this culture or its fallbacks;
            // the key itself is then shown untranslated.
            string translatedtext = _resourcemanager.GetString(text, _culture);
            if (translatedtext != null)
            {
                return translatedtext;
            }
            return text;
        }

        /// <summary>
        /// Appends a lower-case culture suffix for the two languages that have their own fonts:
        /// "Main" under ja-JP gives "Main.ja-jp", and other cultures use the name as given.
        /// </summary>
        public string GetLanguageFont(string fontname)
        {
            switch (_culture.Name)
            {
                case "ja-JP":
                    return fontname + ".ja-jp";
                case "hi-IN":
                    return fontname + ".hi-in";
                default:
                    return fontname;
            }
        }
    }
}
