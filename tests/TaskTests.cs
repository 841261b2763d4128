/*
 * Tests CommonTask and TaskProgress through ActionTask, which runs a given delegate and signals
 * once Execute begins. Run starts a task, can cancel it once it is running, and waits up to ten
 * seconds for TaskFinished, returning that event's arguments.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Solterix.Common.Tasks;
using Xunit;

namespace Tests
{
    public class TaskTests
    {
        private class ActionTask : CommonTask
        {
            private readonly Action<ActionTask> body;
            public readonly ManualResetEventSlim Running = new ManualResetEventSlim();

            public ActionTask(Action<ActionTask> body)
            {
                this.body = body;
                this.Progress = new TaskProgress();
            }

            /// <summary>
            /// Exposes the task's cancelSource token so a body can react to Cancel.
            /// </summary>
            public CancellationToken Token
            {
                get { return cancelSource.Token; }
            }

            protected override void Execute()
            {
                Running.Set();
                body(this);
            }
        }

        private static TaskFinishedEventArgs Run(ActionTask task, bool cancel = false)
        {
            var finished = new TaskCompletionSource<TaskFinishedEventArgs>();
            // The handler is attached before Start so the event cannot fire before it is
            // listening.
            task.TaskFinished += (sender, e) => finished.SetResult(e);
            task.Start();
            if (cancel)
            {
                // Waiting for Running makes Cancel arrive while the body is already looping rather
                // than before Execute starts.
                task.Running.Wait();
                task.Cancel();
            }
            Assert.True(finished.Task.Wait(10000));
            return finished.Task.Result;
        }

        [Fact]
        public void FinishedTaskReportsItsProgress()
        {
            var task = new ActionTask(t => { for (int i = 1; i <= 100; i++) t.Progress.Update(i); });
            var result = Run(task);
            Assert.False(result.Canceled);
            Assert.Null(result.Exception);
            Assert.Equal(100, task.Progress.Percent);
        }

        [Fact]
        public void FailingTaskReportsItsException()
        {
            var result = Run(new ActionTask(t => throw new InvalidOperationException("broken")));
            Assert.False(result.Canceled);
            // The thrown exception is expected wrapped, as the InnerException of the reported one.
            Assert.IsType<InvalidOperationException>(result.Exception.InnerException);
        }

        [Fact]
        public void TaskCanceledThroughItsTokenReportsCanceled()
        {
            var task = new ActionTask(t => { while (true) { t.Token.ThrowIfCancellationRequested(); Thread.Sleep(5); } });
            Assert.True(Run(task, true).Canceled);
        }

        [Fact]
        public void ProgressStaysWithinItsTotal()
        {
            var progress = new TaskProgress();
            // On a fresh TaskProgress, 150 is expected to be clamped to 100, and after Reset(0)
            // Percent is expected to be -1 for a zero total.
            progress.Update(150);
            Assert.Equal(100, progress.Current);
            progress.Reset(0);
            Assert.Equal(-1, progress.Percent);
        }
    }
}
