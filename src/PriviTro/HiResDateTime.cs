/*
 * Gives timestamps finer than DateTime.Now by adding Stopwatch ticks to a wall-clock anchor. The
 * anchor is taken again on first use and whenever the clock is more than ten seconds from it.
 */
using System;
using System.Diagnostics;
namespace PriviTro
{
    public class HiResDateTime
    {
        private DateTime StartTime;
        private Stopwatch StopWatch;

        public DateTime Now
        {
            get
            {
                if (StopWatch == null ||
                    DateTime.Now.AddSeconds(-10) > StartTime ||
                    DateTime.Now.AddSeconds(10) < StartTime)
                {
                    StartTime = DateTime.Now;
                    StopWatch = Stopwatch.StartNew();
                }

                return StartTime.AddTicks(StopWatch.Elapsed.Ticks);
            }
        }
    }
}
