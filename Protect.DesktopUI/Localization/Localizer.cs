/*
 * Keeps the active UI string table for the app behind one shared Localizer instance and raises
 * property changes so indexer bindings like Localizer.Instance[key] refresh. InitializeSettings
 * must run first, since it sets the resource and config paths that loading, listing and config
 * writes all use. LoadLanguage fills the table, either from an embedded resource for en-US or from
 * a per-language JSON file on disk. It then notifies bindings and records the chosen language in a
 * JSON config file that ReadConfig can read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;
using Protect.Architecture.Configuration;
using Newtonsoft.Json;
using Formatting = Newtonsoft.Json.Formatting;
using NLog;

namespace Protect.DesktopUI.Localization
{
    public sealed class Localizer : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until InitializeSettings runs, so every path-based member depends on that call
        /// having happened first.
        /// </summary>
        private string resourceDirPath;
        private string configDirPath;
        private string configFilePath;
        private const string DefaultLanguage = "en-US";
        private const string IndexerName = "Item";
        /// <summary>
        /// The indexer's binding path name, raised together with IndexerName so that bindings
        /// listening under either name refresh.
        /// </summary>
        private const string IndexerArrayName = "Item[]"; //https://github.com/dotnet/wpf/blob/6d1d71920225b7fb920d0add206d171993a62e05/src/Microsoft.DotNet.Wpf/src/PresentationFramework/MS/Internal/Data/IndexerSupport.cs#L119

        public static Localizer Instance { get; set; } = new Localizer();
        public event PropertyChangedEventHandler PropertyChanged;
        public string Language { get; private set; }

        /// <summary>
        /// Maps keys to translated text and is swapped wholesale by LoadLanguage rather than merged
        /// into.
        /// </summary>
        private IDictionary<string, string> stringMap = new Dictionary<string, string>();
        private readonly Logger logger;

        private Localizer()
        {
            logger = LogManager.GetCurrentClassLogger();
        }

        public string this[string key] 
        {
            get
            {
                // Stored values may contain a literal backslash followed by n, which is turned
                // into a real line break here.
                if (stringMap.TryGetValue(key, out string value))
                {
                    return value.Replace("\\n", "\n");
                }
                // A missing key is logged but not thrown, and the returned marker shows the key on
                // screen, e.g. "de-DE:SaveButton", or ":SaveButton" after a failed load left
                // Language null.
                logger.Error("Could not find localization value for key: " + key);
                return Language + ":" + key;
            }
        }

        public void InitializeSettings(IApplicationSettings appSettings)
        {
            resourceDirPath = Path.Combine(appSettings.UserDataDirectory, "Resources", "Localization");
            configDirPath = Path.Combine(resourceDirPath, "config");
            EnsureResourceDirsExist();
            configFilePath = Path.Combine(configDirPath, "localizationConfig.json");
        }

        public bool LoadDefaultLanguage()
        {
            return LoadLanguage(DefaultLanguage);
        }

        public bool LoadLanguage(string language)
        {
            // Clearing first means a failed load leaves an empty table and a null Language, so
            // every lookup falls back to the marker text.
            stringMap.Clear();
            Language = null;
            string contents;
            var resourcePath = Path.Combine(resourceDirPath, language + ".json");
            // The default language is read from the assembly's embedded resource, never from the
            // resource folder, so it loads even when no file exists on disk.
            if (language == DefaultLanguage)
            {
                var defaultAssembly = Assembly.GetExecutingAssembly();
                string resource = defaultAssembly.GetManifestResourceNames().FirstOrDefault(str => str.EndsWith("en-US.json"));
                if (resource == null)
                {
                    return false;
                }
                using var stream = defaultAssembly.GetManifestResourceStream(resource);
                using var sr = new StreamReader(stream);
                contents = sr.ReadToEnd();
            }
            else if (File.Exists(resourcePath))
            {
                using var file = File.OpenText(resourcePath);
                contents = file.ReadToEnd();
            }
            else
            {
                logger.Warn("Failed to locate language file in path: " + resourcePath);
                return false;
            }
            stringMap = JsonConvert.DeserializeObject<Dictionary<string, string>>(contents);
            Language = language;
            // Bindings are notified before the config write, so the UI updates even if saving the
            // config fails.
            InvokeChangeEvent();
            WriteConfig();
            return true;
        }

        public string[] AvailableLocalizations()
        {
            EnsureResourceDirsExist();
            // Lists only files on disk, so en-US appears only if a file for it exists there. Each
            // name is normalized by CultureInfo, so "fr-fr.json" is listed as "fr-FR".
            return Directory.GetFiles(resourceDirPath)
                .Select(fileName => new FileInfo(fileName))
                .Select(file =>
                {
                    try
                    {
                        var culture = new CultureInfo(Path.GetFileNameWithoutExtension(file.Name));
                        return culture.Name;
                    }
                    catch (CultureNotFoundException)
                    {
                        return null;
                    }
                })
                .Where(cultureInfoName => cultureInfoName is not null) // filter invalid localization files
                .ToArray();
        }

        /// <summary>
        /// Errors are logged and swallowed so that a config write failure never fails an otherwise
        /// successful language load.
        /// </summary>
        private void WriteConfig()
        {
            try
            {
                var localizationConfig = new LocalizationConfig { CurrentLocalization = Language };
                var jsonString = JsonConvert.SerializeObject(localizationConfig, Formatting.Indented);
                EnsureResourceDirsExist();
                File.WriteAllText(configFilePath, jsonString, System.Text.Encoding.UTF8);
            } 
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns null when no config file exists yet, such as before any language has been
        /// loaded.
        /// </summary>
        public LocalizationConfig ReadConfig()
        {
            if (File.Exists(configFilePath))
            {
                using var sr = File.OpenText(configFilePath);
                return JsonConvert.DeserializeObject<LocalizationConfig>(sr.ReadToEnd());
            }
            return null;
        }

        public void InvokeChangeEvent()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(IndexerName));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(IndexerArrayName));
        }

        /// <summary>
        /// Directory.CreateDirectory does nothing for a folder that already exists, so this can be
        /// called before every file access.
        /// </summary>
        private void EnsureResourceDirsExist()
        {
            Directory.CreateDirectory(resourceDirPath);
            Directory.CreateDirectory(configDirPath);
        } 
    }
}
