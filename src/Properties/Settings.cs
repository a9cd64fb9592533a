/*
 * The application's persisted user settings, read and written through SettingsManager. Each
 * value is user-scoped and kept in the user's configuration file by Save.
 */
using System.Configuration;

namespace ForcePlatform.Properties
{
#nullable disable
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("Simulator")]
        public string DeviceType
        {
            get => (string)this["DeviceType"];
            set => this["DeviceType"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Port
        {
            get => (string)this["Port"];
            set => this["Port"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string StudiesFolder
        {
            get => (string)this["StudiesFolder"];
            set => this["StudiesFolder"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AlgorithmsFolder
        {
            get => (string)this["AlgorithmsFolder"];
            set => this["AlgorithmsFolder"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OptionsStatic
        {
            get => (string)this["OptionsStatic"];
            set => this["OptionsStatic"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OptionsDynamic
        {
            get => (string)this["OptionsDynamic"];
            set => this["OptionsDynamic"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OptionsGesture
        {
            get => (string)this["OptionsGesture"];
            set => this["OptionsGesture"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LicenseUsername
        {
            get => (string)this["LicenseUsername"];
            set => this["LicenseUsername"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string License
        {
            get => (string)this["License"];
            set => this["License"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("https://daldetec.example/license")]
        public string LicenseServer
        {
            get => (string)this["LicenseServer"];
            set => this["LicenseServer"] = value;
        }
    }
#nullable restore
}
