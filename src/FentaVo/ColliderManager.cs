/*
 * Holds references to the character's collider objects and switches them on or off by body part
 * through EnableCollider, so callers name a part instead of a GameObject. Paired parts switch both
 * sides together, and other scripts reach the component through the static Instance.
 */
using UnityEngine;

namespace FentaVo
{
    public class ColliderManager : MonoBehaviour
    {
        /// <summary>
        /// Set only when Start runs, so it stays null for any caller that reads it before this
        /// component's first Start; a second instance in the scene replaces the earlier reference.
        /// </summary>
        public static ColliderManager Instance;
        [Header("Parent Transform")]
        public Transform Head;
        public Transform Body;
        [Header("Colliders")]
        public GameObject EarLeft;
        public GameObject EarRight;
        public GameObject HeadTop;
        public GameObject Mouth;
        public GameObject EyeLeft;
        public GameObject EyeRight;
        public GameObject Cheek;
        public GameObject Tail;
        public GameObject Belly;
        public GameObject HandLeft;
        public GameObject HandRight;
        public GameObject HandLeft1;
        public GameObject HandRight1;


        private void Start()
        {
            Instance = this;
        }

        /// <summary>
        /// Ear, Eye, Hand and CapeSide each switch a left and a right object together, CapeSide
        /// through HandLeft1 and HandRight1. The other parts switch one object each. Every object
        /// used by the requested part must be assigned in the inspector.
        /// </summary>
        public void EnableCollider(ColliderPart part, bool active)
        {
            switch (part)
            {
                case ColliderPart.Ear:
                    EarLeft.SetActive(active);
                    EarRight.SetActive(active);
                    break;
                case ColliderPart.HairFront:
                    HeadTop.SetActive(active);
                    break;
                case ColliderPart.Mouth:
                    Mouth.SetActive(active);
                    break;
                case ColliderPart.Eye:
                    EyeLeft.SetActive(active);
                    EyeRight.SetActive(active);
                    break;
                case ColliderPart.Cheek:
                    Cheek.SetActive(active);
                    break;
                case ColliderPart.Tail:
                    Tail.SetActive(active);
                    break;
                case ColliderPart.Belly:
                    Belly.SetActive(active);
                    break;
                case ColliderPart.Hand:
                    HandLeft.SetActive(active);
                    HandRight.SetActive(active);
                    break;
                case ColliderPart.CapeSide:
                    HandLeft1.SetActive(active);
                    HandRight1.SetActive(active);
                    break;
            }
        }

        /// <summary>
        /// The values select the branches of EnableCollider, and several names differ from the
        /// objects they switch, such as HairFront switching HeadTop.
        /// </summary>
        public enum ColliderPart { Ear, HairFront, Mouth, Eye, Cheek, Tail, Belly, Hand, CapeSide }
    }
}
