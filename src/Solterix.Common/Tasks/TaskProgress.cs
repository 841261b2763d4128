/*
 * Tracks a task's progress as Current out of Total, with a percentage and a time estimate based on
 * the time elapsed since Reset.
 */
using System;
namespace Solterix.Common.Tasks
{
	public class TaskProgress
	{
		public long Current { get; private set; }

		public long Total { get; private set; }

		public double Percent
		{
			get
			{
				if (Total > 0)
				{
					// For example, Current 25 of Total 200 gives 12.5. A Total of zero or less
					// gives -1.
					return Current / (double)Total * 100.0;
				}
				return -1.0;
			}
		}


		public DateTime StartTime { get; private set; }

		public TimeSpan ElapsedTime
		{
			get
			{
				return DateTime.Now - StartTime;
			}
		}

		public TimeSpan RemainigTime
		{
			get
			{
				if (Current > 0)
				{
					// Assumes a steady rate: 30 s elapsed at 25 of 100 gives 30 × 75 / 25 = 90 s.
					return TimeSpan.FromTicks(ElapsedTime.Ticks * (Total - Current) / Current);
				}
				return TimeSpan.MaxValue;
			}
		}

		public string StatusMessage { get; set; }

		public string ResultMessage { get; set; }

		public object Tag { get; set; }


		public TaskProgress()
		{
			Reset();
		}

		public void Reset(long total = 100)
		{
			StartTime = DateTime.Now;
			Total = total;
			Current = 0;
		}

		public void Update(long progress)
		{
			Current = progress;

			// Values above Total are clamped; lower values are kept as given.
			if (Current > Total)
			{
				Current = Total;
			}
		}

		public void Finish()
		{
			Current = Total;
		}
	}
}
