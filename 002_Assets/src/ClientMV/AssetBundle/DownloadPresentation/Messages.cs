/*
 * Wrappers that connect a callback to GameSystem messages or queries of type T through their
 * [Handler] method. The constructor registers the wrapper only if GameSystem is already
 * initialized; this is not retried later. Unregister detaches the wrapper when it can and always
 * marks it dead, so any later dispatch is ignored; the query wrapper then returns false.
 */
using System;
using Melvezo;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    class MessageAwaiter<T> where T : MessageBase
    {
        /// <summary>
        /// Prevents UnreigsterSelf from unregistering an object that was never registered.
        /// </summary>
        bool isRegistered = false;
        /// <summary>
        /// Set even when GameSystem could not unregister the wrapper, so that MessageHandler
        /// becomes a no-op.
        /// </summary>
        bool isDead = false;
        Action<T> onReceivedMessage;

        public MessageAwaiter(Action<T> onReceivedMessage)
        {
            this.onReceivedMessage = onReceivedMessage;
            RegisterSelf();
        }

        public void Unregister()
        {
            UnreigsterSelf();
            isDead = true;
        }

        void RegisterSelf()
        {
            // If GameSystem is not ready, the wrapper stays unregistered and never receives
            // messages.
            if (GameSystem.IsInitialized)
            {
                GameSystem.RegisterObject(this);
                isRegistered = true;
            }
        }

        void UnreigsterSelf()
        {
            if (GameSystem.IsInitialized && isRegistered)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        [Handler]
        void MessageHandler(T msg)
        {
            if (isDead == false)
            {
                onReceivedMessage(msg);
            }
        }
    }

    class QueryAwaiter<T> where T : QueryBase
    {
        bool isRegistered = false;
        bool isDead = false;
        Func<T, bool> onReceivedQuery;

        public QueryAwaiter(Func<T, bool> onReceivedQuery)
        {
            this.onReceivedQuery = onReceivedQuery;
            RegisterSelf();
        }

        public void Unregister()
        {
            UnreigsterSelf();
            isDead = true;
        }

        void RegisterSelf()
        {
            if (GameSystem.IsInitialized)
            {
                GameSystem.RegisterObject(this);
                isRegistered = true;
            }
        }

        void UnreigsterSelf()
        {
            if (GameSystem.IsInitialized && isRegistered)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        [Handler]
        bool QueryHandler(T query)
        {
            if (isDead == false)
            {
                // The callback's return value is passed back to GameSystem as whether the query
                // was handled.
                return onReceivedQuery(query);
            }
            return false;
        }
    }
}
