/*
 * Declares subclasses of Unity's UnityEvent in the UE namespace for one, two and three arguments,
 * adding no members of their own.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Events;

namespace UE
{
    public class UnityEvent<T> : UnityEngine.Events.UnityEvent<T>
    {
    }

    public class UnityEvent<T, T1> : UnityEngine.Events.UnityEvent<T, T1>
    {
    }
    public class UnityEvent<T, T1, T2> : UnityEngine.Events.UnityEvent<T, T1, T2>
    {
    }

}
