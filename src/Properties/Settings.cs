/*
 * Gives typed access to two user-scoped settings through one synchronized shared instance. Each
 * property reads and writes the base store under its own name, with defaults of language 0 and an
 * empty file name.
 */
using System.Configuration;

namespace CableProwler.Properties
{
    /// <summary>
    /// User settings kept across runs: the language index and the last firmware file loaded.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that Default can be used from more than one thread.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public byte Language
        {
            get { return (byte)this["Language"]; }
            set { this["Language"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultProgramFileName
        {
            get { return (string)this["DefaultProgramFileName"]; }
            set { this["DefaultProgramFileName"] = value; }
        }
    }
}
