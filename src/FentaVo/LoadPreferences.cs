/*
 * Each frame, a character change reloads the chibi through CharacterHandler. A pending
 * ValueUpdated flag is cleared before the settings are reapplied, and the window reset runs only
 * when requested.
 */
using UnityEngine;

namespace FentaVo
{
    public class LoadPreferences : MonoBehaviour
    {
        void Update()
        {
            CheckCharacterChanged();

            if (Settings.ValueUpdated)
            {
                Settings.ValueUpdated = false;
                SettingsApplier.LoadCubicParameter();
                if (Settings.ResetWindowSetting)
                    WindowsSetting.Instance.InitBasic();

                Settings.ResetWindowSetting = false;
            }
        }

        private void CheckCharacterChanged()
        {
            if (!Settings.CharacterChanged)
                return;
            CharacterHandler.Instance?.LoadChibi(Settings.e.Character);
        }
    }
}
