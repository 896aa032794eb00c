// Stand-in for the ScriptableObjectArchitecture package: event assets that call their listeners,
// an int variable asset, and the listener component that answers an event with a UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptableObjectArchitecture
{
    public class GameEvent : ScriptableObject
    {
        private readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action pCall) => listeners.Add(pCall);
        public void RemoveListener(Action pCall) => listeners.Remove(pCall);

        public void Raise()
        {
            foreach (Action listener in listeners.ToArray())
                listener();
        }
    }

    public class GameEventBase<T> : ScriptableObject
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> pCall) => listeners.Add(pCall);
        public void RemoveListener(Action<T> pCall) => listeners.Remove(pCall);

        public void Raise(T pValue)
        {
            foreach (Action<T> listener in listeners.ToArray())
                listener(pValue);
        }
    }

    public sealed class IntGameEvent : GameEventBase<int>
    {
    }

    public class IntVariable : ScriptableObject
    {
        public int Value { get; set; }

        public static implicit operator int(IntVariable pVariable) => pVariable.Value;
    }

    /// <summary>
    /// Adds itself to its event while enabled and answers each raise with its response.
    /// </summary>
    public abstract class BaseGameEventListener<TType, TEvent, TResponse> : MonoBehaviour
        where TEvent : GameEventBase<TType>
        where TResponse : UnityEvent<TType>
    {
        [SerializeField] private TEvent @event;
        [SerializeField] private TResponse response;

        protected void OnEnable() => @event.AddListener(OnEventRaised);
        protected void OnDisable() => @event.RemoveListener(OnEventRaised);

        public void OnEventRaised(TType pValue) => response.Invoke(pValue);
    }
}
