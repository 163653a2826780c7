/*
 * Keeps a static handle to itself once started, and shows or hides its own object together with
 * the assigned EventSystem object.
 */
using UnityEngine;

namespace FentaVo
{
    public class CanvasManager : MonoBehaviour
    {
        public static CanvasManager Instance;
        public GameObject EventSystem;

        private void Start()
        {
            Instance = this;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active); EventSystem.SetActive(active);
        }
    }
}
