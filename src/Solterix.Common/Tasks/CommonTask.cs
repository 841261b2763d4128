/*
 * Runs a subclass's Execute on a background task and raises TaskFinished when it ends, reporting
 * whether it was canceled and any exception.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Solterix.Common.Tasks
{
	public abstract class CommonTask
	{
		protected Task task;
		protected CancellationTokenSource cancelSource;


		public TaskProgress Progress { get; protected set; }

		protected abstract void Execute();

		public event EventHandler<TaskFinishedEventArgs> TaskFinished;

		private void OnTaskFinished(TaskFinishedEventArgs ea)
		{
			var taskFinished = TaskFinished;
			if (taskFinished != null)
			{
				taskFinished(this, ea);
			}
		}


		public CommonTask()
		{
		}

		public void Start()
		{
			cancelSource = new CancellationTokenSource();
			task = Task.Factory.StartNew(() =>
				{
					Execute();
				}, cancelSource.Token);

			task.ContinueWith((ant) =>
				{
					var canceled = ant.IsCanceled;
					// An OperationCanceledException thrown for this token leaves the task Canceled
					// with no exception. If the task faulted instead, an inner
					// OperationCanceledException still counts as canceled.
					if (ant.Exception != null)
					{
						canceled = ant.Exception.InnerException is System.OperationCanceledException;
					}
					OnTaskFinished(new TaskFinishedEventArgs(canceled, ant.Exception));
					task = null;
				});
		}

		/// <summary>
		/// Start has to run first, because it creates cancelSource. Execute only stops if it checks
		/// the token.
		/// </summary>
		public void Cancel()
		{
			cancelSource.Cancel();
		}
	}
}
