/*
 * Extends the partial Settings class with handler methods for setting-changing and settings-saving
 * events that take no action.
 */
namespace QuasaNor.Properties
{
    internal sealed partial class Settings
    {
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e)
        {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
