// Stand-in for the Live2D Cubism SDK (a renderer, can't be had here): the model, its parameters
// and renderers, and the model data that ExternalModelEntry deserializes. Nothing is drawn.
using System;
using Live2D.Cubism.Core;
using Live2D.Cubism.Rendering;
using UnityEngine;

namespace Live2D.Cubism.Core
{
    public class CubismParameter
    {
        public string Id;
        public float Value;
    }

    public class CubismModel : MonoBehaviour
    {
        public CubismParameter[] Parameters;

        /// <summary>Would apply the parameters to the meshes; there are none to draw here.</summary>
        public void ForceUpdateNow() { }
    }
}

namespace Live2D.Cubism.Rendering
{
    public class CubismRenderer : MonoBehaviour
    {
        public Color Color { get; set; } = Color.white;
    }
}

namespace Live2D.Cubism.Framework
{
    public enum CubismParameterBlendMode { Override, Additive, Multiply }

    public static class CubismParameterExtensionMethods
    {
        public static void BlendToValue(this CubismParameter parameter, CubismParameterBlendMode mode, float value)
        {
            parameter.Value = mode == CubismParameterBlendMode.Override ? value
                : mode == CubismParameterBlendMode.Additive ? parameter.Value + value : parameter.Value * value;
        }
    }
}

namespace Live2D.Cubism.Framework.Json
{
    [Serializable]
    public class ChibiModel3
    {
        public string[] ParameterIds;
        public string[] DrawableNames;

        /// <summary>A model GameObject holding a CubismModel and a child Drawables with one renderer per drawable.</summary>
        public GameObject ToModel(bool shouldImportAsOriginalWorkflow)
        {
            var model = new GameObject("Model");
            model.AddComponent<CubismModel>().Parameters = Array.ConvertAll(ParameterIds, id => new CubismParameter { Id = id });
            var drawables = new GameObject("Drawables");
            drawables.transform.SetParent(model.transform);
            foreach (var name in DrawableNames)
                new GameObject(name).AddComponent<CubismRenderer>().transform.SetParent(drawables.transform);
            return model;
        }
    }
}
