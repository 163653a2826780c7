using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace FentaVo
{
    /// <summary>
    /// The settings shared by the tray, the settings window and the scene. Each group's fields
    /// are what the settings window shows; the int fields are combo box indices.
    /// </summary>
    public static class Settings
    {
        // Raised by the settings window and SettingsFile.Load; LoadPreferences clears ValueUpdated.
        public static bool ValueUpdated, ResetWindowSetting, CharacterChanged;

        public static class General
        {
            public static int WindowSize = 1, TargetMontior = 0, WindowPinTo = 0, ClickThrough = 0, TickRate = 2, RunOnStartUp = 0, GUI = 1;
        }

        public static class Sound
        {
            public static int Volume = 5;
            public static bool Earrape = false;
        }

        public static class FX
        {
            public static bool Stars = true, Flowers = true, Maples = true, AngerSigns = true, Hearts = true, Puffs = true, Petting = true;
            public static int Pats = 1, Doze = 1;
        }

        public static class e
        {
            public static bool Eye_Heart = true, Eye_Star = true, MagaHat = false;
            public static int Character = 0;
        }

        public static class Gesture
        {
            public static bool HeadPat = true, Excited = true, Leaning = true, BellyRub = true, Awoo = true, Spammable = false, EarWiggle = true, DragHand = true, Dizzy = true;
            public static int Doze = 3;
        }

        public static class Physics
        {
            public static double VelocityMultiplier = 1;
        }
    }

    /// <summary>
    /// Saves and loads the settings beside the user data, the same way SaveManager stores its data.
    /// </summary>
    public static class SettingsFile
    {
        static string Path => Application.dataPath + "\\Settings.data";

        static IEnumerable<FieldInfo> Fields()
        {
            foreach (var group in typeof(Settings).GetNestedTypes())
                foreach (var field in group.GetFields(BindingFlags.Public | BindingFlags.Static))
                    yield return field;
        }

        public static void Save()
        {
            var values = new Dictionary<string, object>();
            foreach (var field in Fields())
                values[field.DeclaringType.Name + "." + field.Name] = field.GetValue(null);
            using (FileStream file = File.Create(Path))
                new BinaryFormatter().Serialize(file, values);
        }

        /// <summary>
        /// With no settings file the defaults stay. The loaded values, or the defaults, and the
        /// chosen character are applied on the next frame.
        /// </summary>
        public static void Load()
        {
            try
            {
                Dictionary<string, object> values;
                using (FileStream file = File.Open(Path, FileMode.Open))
                    values = (Dictionary<string, object>)new BinaryFormatter().Deserialize(file);
                foreach (var field in Fields())
                    if (values.TryGetValue(field.DeclaringType.Name + "." + field.Name, out var value))
                        field.SetValue(null, value);
            }
            catch
            {
            }
            Settings.ValueUpdated = Settings.CharacterChanged = true;
        }
    }

    public static class SettingsApplier
    {
        /// <summary>
        /// Applies the settings that the scene does not read by itself: the hat, the GUI and the
        /// touch colliders of each gesture.
        /// </summary>
        public static void LoadCubicParameter()
        {
            CubicParameter.Instance.HatType = Settings.e.MagaHat ? CubicParameter.HatStyle.Maga : CubicParameter.HatStyle.Normal;
            CanvasManager.Instance.SetActive(Settings.General.GUI == 1);

            ColliderManager colliders = ColliderManager.Instance;
            colliders.EnableCollider(ColliderManager.ColliderPart.HairFront, Settings.Gesture.HeadPat);
            colliders.EnableCollider(ColliderManager.ColliderPart.Belly, Settings.Gesture.BellyRub);
            colliders.EnableCollider(ColliderManager.ColliderPart.Mouth, Settings.Gesture.Awoo);
            colliders.EnableCollider(ColliderManager.ColliderPart.Ear, Settings.Gesture.EarWiggle);
            colliders.EnableCollider(ColliderManager.ColliderPart.Hand, Settings.Gesture.DragHand);
            colliders.EnableCollider(ColliderManager.ColliderPart.CapeSide, Settings.Gesture.DragHand);
        }
    }

    /// <summary>
    /// The love data that SaveManager saves and loads.
    /// </summary>
    public static class UserData
    {
        public static SaveManager.Values values = new SaveManager.Values { datas = new Dictionary<string, SaveManager.Values.CharacterData>() };
    }
}
