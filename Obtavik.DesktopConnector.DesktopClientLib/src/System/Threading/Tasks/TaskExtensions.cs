/*
 * Extension methods that wait on a task with an optional time limit. A null or zero timeout waits
 * with no limit; otherwise the task races a Task.Delay, and the delay is cancelled when the task
 * wins so its timer is released. On timeout the task itself is not cancelled and keeps running,
 * and the caller gets a TimeoutException, nothing, or a default value, optionally after a trace
 * warning.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Because no task is returned to the caller, a fault in t surfaces as an unhandled
        /// exception on the captured context instead of being observable by the caller.
        /// </summary>
        public static async void DoNotWait(this Task t)
        {
            await t;
        }

        public static async Task TimeoutAfter(this Task task, TimeSpan? timeout, bool throwException, string logMessage = null)
        {
            if (timeout == null || timeout.Equals(TimeSpan.Zero))
            {
                await task;
            }
            else
            {
                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    // WhenAny does not throw for a faulted task; it returns whichever finished
                    // first, so with a 2 s timeout a task ending at 0.5 s is returned here.
                    var completedTask = await Task.WhenAny(task, Task.Delay(timeout.Value, timeoutCancellationTokenSource.Token));
                    if (completedTask == task)
                    {
                        timeoutCancellationTokenSource.Cancel();
                        await task; // Very important in order to propagate exceptions
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(logMessage))
                            Trace.WriteLine(logMessage, "WARNING");
                        // With throwException false, a timeout completes normally, so callers
                        // cannot tell it apart from success.
                        if (throwException)
                            throw new TimeoutException("The operation has timed out.");
                    }
                }
            }
        }

        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, TimeSpan? timeout, TResult defaultResult, string logMessage = null)
        {
            if (timeout == null || timeout.Equals(TimeSpan.Zero))
            {
                return await task;
            }
            else
            {
                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    var completedTask = await Task.WhenAny(task, Task.Delay(timeout.Value, timeoutCancellationTokenSource.Token));
                    if (completedTask == task)
                    {
                        timeoutCancellationTokenSource.Cancel();
                        return await task;  // Very important in order to propagate exceptions
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(logMessage))
                            Trace.WriteLine(logMessage, "WARNING");
                        // The timed-out task is left running and its eventual result is discarded.
                        return defaultResult;
                    }
                }
            }
        }
    }
}
