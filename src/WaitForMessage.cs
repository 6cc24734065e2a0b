/*
 * Tracks whether an Events message has arrived since construction, optionally giving up after a
 * timeout measured with Time.time; callers poll IsDone.
 */
using UnityEngine;

namespace Archmage
{
    public class WaitForMessage
    {
        private Events message;
        private bool canTimeOut;
        private float timeoutDuration;
        private float startTime;
        public bool HasReceivedMessage;

        /// <summary>
        /// Measured from construction, so a timeout of 0 makes this true at once.
        /// </summary>
        public bool HasTimedOut => canTimeOut && (Time.time - startTime >= timeoutDuration);

        public bool IsDone => HasReceivedMessage || HasTimedOut;

        public WaitForMessage(Events message)
        {
            this.message = message;
            Messenger.AddListener(message, OnMessageReceived);
            HasReceivedMessage = false;
            canTimeOut = false;
        }

        public WaitForMessage(Events message, float timeout) : this(message)
        {
            startTime = Time.time;
            timeoutDuration = timeout;
            canTimeOut = true;
        }

        private void OnMessageReceived()
        {
            HasReceivedMessage = true;
            // Unsubscribes after the first message, so later sends no longer reach this handler.
            Messenger.RemoveListener(message, OnMessageReceived);
        }
    }
}
