using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Defiance;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace Archmage
{
    /// <summary>
    /// A queue of LoadActions.
    /// </summary>
    public class LoadActionQueue
    {
        /// <summary>
        /// Thread-safe queue so AddIntoOtherQueue can append while TryRunLoadActions is dequeuing
        /// on the same instance.
        /// </summary>
        private ConcurrentQueue<LoadAction> loadActions = new ConcurrentQueue<LoadAction>();

        /// <summary>
        /// Index of the action being run, counting skipped and failed dequeues too. Progress and
        /// IsComplete both read it against totalActions.
        /// </summary>
        private int currentActionId;
        /// <summary>
        /// Counts every Add, so an async Func adds two: the frame delay and the action itself.
        /// </summary>
        private int totalActions;
        /// <summary>
        /// Progress through the loading queue, 0 to 1.
        /// </summary>
        public float Progress
        {
            get
            {
                // An empty queue reports full progress, so the loading bar fills instead of
                // dividing by zero.
                if (totalActions <= 0)
                    return 1; //Anything <= 0 is "complete" I guess?

                // For example, 3 of 8 actions gives 0.375.
                return (float)currentActionId / totalActions;
            }
        }

        /// <summary>
        /// True if the queue has attempted to complete everything. Success not guarenteed.
        /// </summary>
        public bool IsComplete
        {
            // Actions added while the queue runs raise totalActions, which keeps the run loop
            // going until they are reached as well.
            get { return currentActionId >= totalActions; }
        }

        public LoadActionQueue(params LoadAction[] loadingScreenActions)
        {
            foreach (LoadAction item in loadingScreenActions)
            {
                Add(item);
            }
        }

        public void Add(LoadAction loadAction)
        {
            loadActions.Enqueue(loadAction);
            totalActions++;
        }

        public void Add(Action loadAction, string message, params LoadActionFlag[] flags)
        {
            Add(new LoadAction(loadAction, message, flags));
        }

        /// <summary>
        /// Every async action is preceded by a 20 ms delay action with the same message and flags,
        /// so the loading screen gets a frame to redraw. As a result the action counts twice toward
        /// totalActions.
        /// </summary>
        public void Add(Func<Task> loadAction, string message, params LoadActionFlag[] flags)
        {
            //Delay a frame after each load action. Render the frame again. Will make the loading screen update less wonkily.
            //SO much easier to add UI changes directly into the Loading screen system than on any other actions.
            Add(new LoadAction(
                async () =>
                {
                    await Task.Delay(20);
                },
                message,
                flags));
            //DO the action.
            Add(new LoadAction(loadAction, message, flags));
        }

        /// <summary>
        /// Imports the actions FROM another queue into this queue. The incoming queue is emptied.
        /// </summary>
        /// <param name="otherQueue"></param>
        public void AddIntoOtherQueue(LoadActionQueue otherQueue)
        {
            // The count is read once before the loop, so actions enqueued during the transfer stay
            // in this queue.
            for (int i = 0, ie = loadActions.Count; i < ie; i++)
            {
                //We can always start running with this queue, in case the other one is already running. If this queue isn't the one currently running, it doesn't matter either way.
                if (loadActions.TryDequeue(out LoadAction loadAction))
                {
                    otherQueue.Add(loadAction);
                }
                else
                {
                    DLogger.Error(80, "Could not transfer over a loading action from one queue into another.", ProcessTag.General);
                }
            }
        }

        /// <summary>
        /// Starts running the load actions and returns true if it's (apparently) successful.
        /// If one fails or is stopped by a child dependency (which might itself fail), ret false
        /// </summary>
        /// <returns></returns>
        public async Task<bool> TryRunLoadActions()
        {
            // A queue that has already started is not run again. Returning true lets the running
            // instance carry on as if nothing happened.
            if (currentActionId > 0)
            {
                DLogger.Error(473, "Tried to run the same LoadActionQueue more than once. Exiting so the first instance can continue.", ProcessTag.General);
                return true;
            }

            List<Task> tasks = new List<Task>();
            currentActionId = 0;

            while (!IsComplete) //While there are high level things to wait for, we'll act like we're sure it's gonna be ok.
            {
                // A failed dequeue still advances currentActionId, so the loop cannot spin forever
                // when the count and the queue contents disagree.
                if (!loadActions.TryDequeue(out LoadAction loadAction))
                {
                    DLogger.Error(474, "Could not load item " + currentActionId + " in the Action Queue. Was this Action Queue somehow ran more than once?", ProcessTag.General);
                    currentActionId++;
                    continue;
                }

                //Check previous tasks. If one failed, it will return false.
                foreach (Task task in tasks)
                {
                    // An earlier task that has failed ends the whole run with false; one still
                    // running goes on. Remaining actions are left undone.
                    if (task.IsFaulted)
                        return false;
                }

                if (loadAction != null && loadAction.action != null)
                {
                    LoadingScreenManager.Instance.UpdateLoadingText(loadAction.message);

                    Task task;
                    // Only actions flagged CanMultithread leave the calling thread. All others run
                    // in the caller's context.
                    if (loadAction.flags.Contains(LoadActionFlag.CanMultithread))
                        task = ThreadManager.Instance.RunOnNewThread(loadAction.action, ProcessTag.General); //Pass the action down to be run properly on a thread.
                    else
                        task = loadAction.action().DLogMultithreadedExceptions(); //No handling. Viewheight does not like being run on its own thread this way for example.

                    tasks.Add(task);

                    // The progress bar update is posted back to the captured synchronization
                    // context, because the UI must be touched there. It reads currentActionId at
                    // the moment the task finishes, not when it started.
                    task.ContinueWith((task) =>
                    {
                        float progress = (float)currentActionId / totalActions;
                        LoadingScreenManager.Instance.UpdateProgressBar(progress);
                        //Increment done actions, so that when all actions complete, it'll get called and the flag will flip. NOT in a task, too many race conditions with current actions.
                    }, TaskScheduler.FromCurrentSynchronizationContext()).DLogMultithreadedExceptions(); //Catch errors on new task and pop them out of the thread.

                    // A blocking action waits on every task started so far, including earlier
                    // nonblocking ones, before the next action is dequeued.
                    if (!loadAction.flags.Contains(LoadActionFlag.Nonblocking))
                    {
                        //Wait for all tasks to complete before moving on. Kinda makes everything inside this queue synchronous.
                        //Should really try to put load actions that aren't going to take significant time in non-blocking queues.
                        foreach (Task task1 in tasks)
                        {
                            //Point of no return. Complete these tasks or crash.
                            await task1;
                        }
                    }
                }

                // Incremented after dispatch, not after completion, so IsComplete can become true
                // while nonblocking tasks are still running. The final loop below waits for those.
                currentActionId++;
            }

            //Should be complete now. But might as well check again.
            foreach (Task task in tasks)
            {
                //Point of no return. Complete these tasks or crash.
                await task;
            }

            return true;
        }
    }

    /// <summary>
    /// All stuff that should be run on a loading screen. Stored in a queue. Example: Load scene.
    /// </summary>
    public class LoadAction
    {
        public Func<Task> action;
        public string message = "Loading";

        public LoadActionFlag[] flags = new LoadActionFlag[0];

        public LoadAction(Func<Task> action, string message, params LoadActionFlag[] flags)
        {
            this.action = action;
            // A null or empty message keeps the default "Loading".
            if (!String.IsNullOrEmpty(message))
                this.message = message;
            this.flags = flags;
        }

        /// <summary>
        /// Converts the Action into an asynchronous Func
        /// </summary>
        /// <param name="action"></param>
        /// <param name="message"></param>
        public LoadAction(Action action, string message, params LoadActionFlag[] flags)
        {
            // The wrapper runs the Action synchronously on whatever thread invokes it, so any
            // exception it throws surfaces through the returned Task.
            this.action = async () =>
            {
                action();
            };
            if (!String.IsNullOrEmpty(message))
                this.message = message;
            this.flags = flags;
        }
    }
}
