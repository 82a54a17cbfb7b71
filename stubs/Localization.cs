// Stand-in for the game engine's Localization package (Unity): the locales and their strings come
// from Resources/Localization.json (per locale code, its entries; the first locale is the default).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public string Code { get; }
        public LocaleIdentifier(string code) => Code = code;
    }

    public class Locale : ScriptableObject
    {
        public LocaleIdentifier Identifier { get; internal set; }
        internal Dictionary<string, string> entries;
    }

    [Serializable]
    public class LocalizedString
    {
        [SerializeField] internal string key;

        /// <summary>The entry in the selected locale; an empty string when no entry is set.</summary>
        public string GetLocalizedString()
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            var locale = LocalizationSettings.SelectedLocale;
            return locale != null && locale.entries.TryGetValue(key, out var text) ? text : key;
        }
    }
}

namespace UnityEngine.Localization.Settings
{
    /// <summary>The locales load at once, so the operation is always done; Completed answers a late subscriber at once.</summary>
    public sealed class AsyncOperationHandle
    {
        public bool IsDone => true;

        public event Action<AsyncOperationHandle> Completed
        {
            add => value(this);
            remove { }
        }
    }

    public sealed class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();

        public Locale GetLocale(LocaleIdentifier identifier) => Locales.FirstOrDefault(l => l.Identifier.Code == identifier.Code);
    }

    public static class LocalizationSettings
    {
        private static readonly AsyncOperationHandle Operation = new AsyncOperationHandle();
        private static LocalesProvider _locales;
        private static Locale _selected;

        public static event Action<Locale> SelectedLocaleChanged;

        public static AsyncOperationHandle InitializationOperation
        {
            get
            {
                Load();
                return Operation;
            }
        }

        public static LocalesProvider AvailableLocales
        {
            get
            {
                Load();
                return _locales;
            }
        }

        public static Locale SelectedLocale
        {
            get
            {
                Load();
                return _selected;
            }
            set
            {
                Load();
                if (_selected == value)
                    return;
                _selected = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        private static void Load()
        {
            if (_locales != null)
                return;
            _locales = new LocalesProvider();
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.json");
            using var json = JsonDocument.Parse(File.ReadAllText(file));
            foreach (var table in json.RootElement.EnumerateObject())
            {
                _locales.Locales.Add(new Locale
                {
                    name = table.Name,
                    Identifier = new LocaleIdentifier(table.Name),
                    entries = table.Value.EnumerateObject().ToDictionary(e => e.Name, e => e.Value.GetString()),
                });
            }
            _selected = _locales.Locales.FirstOrDefault();
        }

        internal static void Reset()
        {
            _locales = null;
            _selected = null;
            SelectedLocaleChanged = null;
        }
    }
}
