/*
 * Sets a Cubism renderer's tint by assigning the color straight to its Color property.
 */
using Live2D.Cubism.Rendering;
using UnityEngine;

namespace FentaVo
{
    public static class CubismRendererExtensions
    {
        public static void ChangeColor(this CubismRenderer renderer, Color color)
        {
            renderer.Color = color;
        }
    }
}
