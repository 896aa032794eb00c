/*
 * Binds the generic event listener component to MagGameEvent, Magazin and MagUnityEvent so scene
 * objects can respond to raised magazines.
 */
using UnityEngine;

namespace ScriptableObjectArchitecture
{
    [AddComponentMenu("SO Architecture/Event Listeners/mag Event Listener")]
    public sealed class MagGameEventListener : BaseGameEventListener<
        Magazin, MagGameEvent, MagUnityEvent>
    {
    }
}
