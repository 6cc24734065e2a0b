using UnityEngine;

namespace Defiance
{
    public static partial class UnityUtility
    {
        public partial class ResourceRequestAwaiter<T>
        {
            /// <summary>
            /// Completes the task with the loaded asset; a missing or mistyped asset gives null.
            /// </summary>
            private void OnCompleted(AsyncOperation operation)
            {
                tcs.TrySetResult(request.asset as T);
            }
        }
    }
}
