// The program's settings, kept in the registry under the product key.
using System;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;

namespace VSOnlineCE.Data
{
    public enum NetworkMode
    {
        Auto,
        Online,
        Offline
    }

    /// <summary>
    /// One shared instance; every property is a value under Application.GetRegistryProductPath().
    /// </summary>
    public sealed class Settings
    {
        /// <summary>
        /// Created on the first access to Instance and kept from then on.
        /// </summary>
        private static Settings _instance;

        public static Settings Instance
        {
            get
            {
                // The constructor sets the defaults first, and Load then replaces them with
                // whatever the registry holds.
                if (_instance == null)
                {
                    _instance = new Settings();
                    _instance.Load();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Raised after Save, with the settings as sender.
        /// </summary>
        public event EventHandler SettingsSaved;

        private Settings()
        {
            // Properties not set here start at false, 0 or DateTime.MinValue, so HideScansEnabled
            // starts off.
            ValidAge = Core.AgeValidator.AdultAge;
            CanVerifyAge = true;
            HideScansSeconds = 10;
            NetworkMode = NetworkMode.Auto;
            Login = string.Empty;
            Password = string.Empty;
            IsFirstStart = true;
            CanDisplayAge = true;
            DisplayAddress = true;
            DisplayId = true;
            AutoincrementTotalCounter = true;
            AlertNotification = true;
        }

        public int ValidAge { get; set; }
        public bool CanVerifyAge { get; set; }
        public bool HideScansEnabled { get; set; }
        public int HideScansSeconds { get; set; }
        public NetworkMode NetworkMode { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Time of the last successful state update from the service; offline scanning stops 72
        /// hours after it.
        /// </summary>
        public DateTime LastOnlineCheck { get; set; }
        public bool IsFirstStart { get; set; }
        public DateTime FirstStartTime { get; set; }
        public bool OpenOnSystemStartup { get; set; }
        public bool IsCounterDisabled { get; set; }
        public bool HideCounterButtons { get; set; }
        public bool CanDisplayAge { get; set; }
        public bool DisplayAddress { get; set; }
        public bool DisplayId { get; set; }
        public bool AutoincrementTotalCounter { get; set; }
        public bool AlertNotification { get; set; }
        public bool AssignedGroup { get; set; }
        public int CameraFlashMode { get; set; }

        public void Save()
        {
            // Every public instance property is written as a string value named after the
            // property. Enums are written as their names (NetworkMode.Offline as Offline), numbers
            // and booleans in invariant form, and DateTime in the round-trip o format so Load can
            // restore its Kind. A new public property is saved too, and its type must be one Load
            // can convert back.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Application.GetRegistryProductPath()))
            {
                foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = property.GetValue(this, null);
                    key.SetValue(property.Name, value is DateTime
                        ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture)
                        : Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            // Handlers run only after every value has been written.
            EventHandler handler = SettingsSaved;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A value missing from the registry keeps its default.
        /// </summary>
        private void Load()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Application.GetRegistryProductPath()))
            {
                // With no key yet, as before the first Save, every default stays.
                if (key == null)
                {
                    return;
                }
                foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // A value stored as another registry type reads as null here and is skipped
                    // like a missing one.
                    string text = key.GetValue(property.Name) as string;
                    if (text == null)
                    {
                        continue;
                    }
                    Type type = property.PropertyType;
                    // Each string is turned back into the property type: enum names by Enum.Parse,
                    // DateTime with its round-trip kind, the rest by Convert.ChangeType, so True
                    // becomes true and 10 becomes 10. Text that does not parse throws out of Load.
                    object value = type.IsEnum ? Enum.Parse(type, text)
                        : type == typeof(DateTime) ? DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                        : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                    property.SetValue(this, value, null);
                }
            }
        }
    }
}
