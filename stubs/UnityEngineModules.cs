// Stand-in for Unity's UnityEngine.UI, UnityEngine.Events and UnityEngine.SceneManagement.
using System;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount = 1;

        /// <summary>
        /// Does nothing here, whereas Unity resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected Delegate m_calls;

        public void RemoveAllListeners() => m_calls = null;
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_calls = Delegate.Combine(m_calls, call);

        public void RemoveListener(UnityAction call) => m_calls = Delegate.Remove(m_calls, call);

        public void Invoke() => (m_calls as UnityAction)?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_calls = Delegate.Combine(m_calls, call);

        public void RemoveListener(UnityAction<T0> call) => m_calls = Delegate.Remove(m_calls, call);

        public void Invoke(T0 arg0) => (m_calls as UnityAction<T0>)?.Invoke(arg0);
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
    }
}

namespace UnityEngine.SceneManagement
{
    // A namespace reaches another assembly only through a type in it.
    internal class SceneManagementNamespace
    {
    }
}
