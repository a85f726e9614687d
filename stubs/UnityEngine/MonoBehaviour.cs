// Stand-in for UnityEngine.MonoBehaviour and its coroutines (Coroutine, WaitForSeconds), plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool _awoken;
        [NonSerialized]
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
            {
                routine._done = true;
            }
        }

        public void StopCoroutine(string methodName) => Engine._coroutines.ForEach(c => c._done |= c._owner == this && c._methodName == methodName);

        public void StopAllCoroutines() => Engine._coroutines.ForEach(c => c._done |= c._owner == this);

        internal void CallAwake()
        {
            _awoken = true;
            Engine.Call(this, "Awake");
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal MonoBehaviour _owner;
        internal string _methodName;
        internal bool _done;
        internal int _frame;
        internal double _until;
        internal Coroutine _waitFor;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
