// Stand-in for the Unity engine's EventTrigger (can't be had here): the scene wires each pointer
// event of a collider to its handlers; the player loop sends them.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp }

    public class EventTrigger : MonoBehaviour
    {
        readonly Dictionary<EventTriggerType, Action> triggers = new Dictionary<EventTriggerType, Action>();

        public void Add(EventTriggerType type, Action callback) =>
            triggers[type] = triggers.TryGetValue(type, out var calls) ? calls + callback : callback;

        internal void Invoke(EventTriggerType type)
        {
            if (triggers.TryGetValue(type, out var calls)) calls();
        }
    }
}
