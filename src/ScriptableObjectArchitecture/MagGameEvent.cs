/*
 * Declares a game event asset carrying a Magazin payload, creatable from the asset menu, plus a
 * matching serializable UnityEvent type.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptableObjectArchitecture
{
    [Serializable]
    [CreateAssetMenu(
        fileName = "MagGameEvent.asset",
        menuName = "Game Events/Advanced/mag",
        order = 130)]
    public sealed class MagGameEvent : GameEventBase<Magazin>
    {
    }
    
    [Serializable]
    public sealed class MagUnityEvent : UnityEvent<Magazin>
    {
    }
}
