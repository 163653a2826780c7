using UnityEngine;

namespace FentaVo
{
    /// <summary>
    /// Polls the shared settings every frame and applies changes on the main thread.
    /// </summary>
    public class LoadPreferences : MonoBehaviour
    {
        void Update()
        {
            CheckCharacterChanged();

            if (s.ValueUpdated)
            {
                // The flag is cleared before reloading, so a change flagged during the reload is
                // picked up next frame.
                s.ValueUpdated = false;
                p.LoadCubicParameter();
                if (s.ResetWindowSetting)
                    WindowsSetting.Instance.InitBasic();

                // Cleared even when ValueUpdated was not the trigger, so a reset request only
                // takes effect together with a value update.
                s.ResetWindowSetting = false;
            }
        }

        private void CheckCharacterChanged()
        {
            // CharacterChanged is not cleared here, so while it stays set LoadChibi runs every
            // frame.
            if (!s.CharacterChanged)
                return;
            CharacterHandler.Instance?.LoadChibi(s.e.Character);
        }
    }
}
