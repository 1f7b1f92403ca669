/*
 * Provides localized text from WPF application resources. LoadLanguage merges a resource
 * dictionary into the application's resources, and GetText looks keys up there, returning marker
 * strings instead of throwing. The default language is a setting kept through SettingManager,
 * registered with English as its fallback.
 */
using System;
using System.Windows;

namespace ValleTec.Core
{
    public class Lang
    {
        public static SupportedLanguage DefaultApplicationLanguage
        {
            get
            {
                return (SupportedLanguage)SettingManager.GetSettingValue(DefaultApplicationLanguageProperty);
            }
            set
            {
                SettingManager.SetSettingValue(DefaultApplicationLanguageProperty, value);
            }
        }
        /// <summary>
        /// Registered with a name, a value type and a fallback value; the getter's cast expects the
        /// stored value to be a SupportedLanguage.
        /// </summary>
        public static readonly SettingProperty DefaultApplicationLanguageProperty = SettingProperty.Register("DefaultApplicationLanguage", typeof(SupportedLanguage), SupportedLanguage.English);

        public static void LoadLanguage(string resource)
        {
            var media_resource_dict = new ResourceDictionary();
            // new Uri(string) needs an absolute URI and throws on a relative one; a dictionary
            // merged later wins on duplicate keys.
            media_resource_dict.Source = new Uri(resource);
            Application.Current.Resources.MergedDictionaries.Add(media_resource_dict);
        }
        public static string GetText(string id)
        {
            try
            {
                var text = FindResource(id) as string;
                // A missing key and a value that is not a string both give this marker.
                if (text == null) return "NULL TEXT ENTRY";
                return text;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Failed to get text id {0}", id);
                Logger.WriteLine(ex);
            }
            return "FAILED TEXT ENTRY";
        }

        /// <summary>
        /// Kept apart from GetText so that where WPF is missing (Mono) the failure to load it is
        /// raised inside GetText's try, which then returns its marker text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object FindResource(string id)
        {
            return Application.Current.Resources[id];
        }

    }
    
}
