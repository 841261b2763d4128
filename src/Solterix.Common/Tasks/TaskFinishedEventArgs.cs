/*
 * Carries a finished task's cancel flag and its exception, which is null when no fault occurred.
 */
using System;
namespace Solterix.Common.Tasks
{
	public class TaskFinishedEventArgs : EventArgs
	{
		public bool Canceled { get; private set; }

		public Exception Exception { get; private set; }

		public TaskFinishedEventArgs(bool canceled, Exception exception)
		{
			Canceled = canceled;
			Exception = exception;
		}

	}
}
