/*
 * Lets async code await a Unity YieldInstruction: a helper coroutine on ApplicationMaster.Instance
 * yields the instruction and then sets a completion flag, which ToAsync polls every 25 ms.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;
using UnityEngine;

namespace Archmage
{
    public static class MonoBehaviourDependentExtensions
    {
        private static MonoBehaviour TargetMonobehaviour
        {
            get
            {
                return ApplicationMaster.Instance;
            }
        }

        public static async Task ToAsync(this YieldInstruction yieldInstruction)
        {
            CoroutineAwaiter awaiter = new CoroutineAwaiter(yieldInstruction);

            // Polls at most 5000 times, about 125 seconds of delays. On the last pass it logs an
            // error, then returns whether or not the coroutine finished.
            for (int i = 0; i < 5000; i++)
            {
                // Prevent infinite loop.
                if (i + 1 >= 5000)
                {
                    DLogger.Error(17, "Exceeded max iterations permitted.", Defiance.ProcessTag.FlowController);
                }

                if (awaiter.complete == true)
                {
                    break;
                }

                await Task.Delay(25);
            }
        }

        public class CoroutineAwaiter
        {
            YieldInstruction yieldInstruction;

            public bool complete = false;

            /// <summary>
            /// The coroutine starts during construction, so complete may already be true at the
            /// first poll.
            /// </summary>
            public CoroutineAwaiter(YieldInstruction yieldInstruction)
            {
                this.yieldInstruction = yieldInstruction;
                TargetMonobehaviour.StartCoroutine(Run());
            }

            IEnumerator Run()
            {
                yield return yieldInstruction;
                complete = true;
            }
        }
    }
}
