using FentaVo;
using UnityEngine;

namespace DesktopAwoo.Canvas
{
    /// <summary>
    /// The love meter of the current character: patting raises it by how far the stroke moved, a
    /// drag's speed lowers it.
    /// </summary>
    public class LoveMeterUI : MonoBehaviour
    {
        public float PatGain = 1f;
        public float DragLoss = 0.05f;
        float lastStroke;

        static SaveManager.Values.CharacterData Current
        {
            get
            {
                CharacterHandler handler = CharacterHandler.Instance;
                string name = handler.CurrentIndex == -1 ? handler.DefualtMeta["Name"] : CharacterHandler.Externals[handler.CurrentIndex].Meta["Name"];
                if (!UserData.values.datas.TryGetValue(name, out var data))
                    UserData.values.datas[name] = data = new SaveManager.Values.CharacterData { Name = name };
                return data;
            }
        }

        /// <summary>
        /// A pat's strokes are measured from where it started.
        /// </summary>
        public void StartPat(float x)
        {
            lastStroke = 0;
        }

        public void Patting(float x)
        {
            Current.Love = Mathf.Clamp(Current.Love + System.Math.Abs(x - lastStroke) * PatGain, 0, 100);
            lastStroke = x;
        }

        public void EndPat()
        {
            SaveManager.Save();
        }

        public void SetVelocity(float x, float y)
        {
            Current.Love = Mathf.Clamp(Current.Love - new Vector2(x, y).magnitude * DragLoss, 0, 100);
        }
    }
}
