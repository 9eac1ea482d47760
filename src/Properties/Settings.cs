using System.Configuration;

namespace ObsaTec.Properties
{
    internal sealed partial class Settings
    {
        public Settings()
        {
            SettingsSaving += Settings_SettingsSaving;
        }

        /// <summary>
        /// Mono's settings provider writes only the values set during this run and saves the others
        /// empty, so every value is set again before it saves.
        /// </summary>
        private void Settings_SettingsSaving(object sender, System.ComponentModel.CancelEventArgs e)
        {
            foreach (SettingsProperty property in Properties)
            {
                this[property.Name] = this[property.Name];
            }
        }
    }
}
