/*
 * Runs AbstractTask through a subclass whose Run only counts calls. Each test sets a plan, calls
 * Start and Stop from the test thread, then sleeps in real time before reading the count and
 * isRunning. The cases are a restart before the due time, a start more than 40 days away, weekly
 * and monthly plans whose only day is three days ahead, and a weekly plan with no days.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TaskCenter;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// The task runner's scheduling: when a task runs, and how often.
    /// </summary>
    public class AbstractTaskTests
    {
        private class CountingTask : AbstractTask
        {
            public int Runs;

            public CountingTask(TaskPlanInfo plan)
            {
                TaskInfo = plan;
            }

            protected override void Run()
            {
                // Run fires off the test thread and the test reads Runs afterwards, so the
                // increment is atomic.
                Interlocked.Increment(ref Runs);
            }
        }

        [Fact]
        public void ARestartedTaskRunsOncePerTriggerAndATriggerMonthsAheadIsScheduled()
        {
            // The plan is due in 400 ms, and it is stopped and started again before then. After
            // 1500 ms, a first schedule that outlived Stop would show as a second run.
            var soon = new CountingTask(new TaskPlanInfo { TaskType = TaskTYPE.OneTimes, StartTime = DateTime.Now.AddMilliseconds(400) });
            soon.Start();
            soon.Stop();
            soon.Start();
            Thread.Sleep(1500);
            Assert.Equal(1, soon.Runs);

            // 40 days is 3,456,000,000 ms, which is more than int.MaxValue (2,147,483,647). Such a
            // delay still has to leave the task running after Start.
            var far = new CountingTask(new TaskPlanInfo { TaskType = TaskTYPE.OneTimes, StartTime = DateTime.Now.AddDays(40) });
            far.Start();
            Assert.True(far.isRunning);
            far.Stop();
        }

        [Fact]
        public void WeeklyAndMonthlyTasksWaitForAListedDayAndAnEmptyWeekNeverRuns()
        {
            // Three days ahead never shares today's weekday. It never shares today's day of month
            // either, because months have at least 28 days, so neither plan can be due today.
            var day = DateTime.Today.AddDays(3);
            var weekly = new CountingTask(new TaskPlanInfo { TaskType = TaskTYPE.PerWeek, StartTime = DateTime.Now.AddMilliseconds(300), DayOfWeeks = new List<DayOfWeek> { day.DayOfWeek } });
            var monthly = new CountingTask(new TaskPlanInfo { TaskType = TaskTYPE.PerMonth, StartTime = DateTime.Now.AddMilliseconds(300), DaysOfMonth = new List<int> { day.Day } });
            var never = new CountingTask(new TaskPlanInfo { TaskType = TaskTYPE.PerWeek, StartTime = DateTime.Now, DayOfWeeks = new List<DayOfWeek>() });

            weekly.Start();
            monthly.Start();
            // Start runs on a worker with a 5 s limit, so a search that never finds a listed day
            // fails the test instead of hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(() => never.Start()).Wait(5000));
            // 1000 ms is well past the 300 ms start time, so any wrong early run would be counted
            // by now.
            Thread.Sleep(1000);

            Assert.Equal(0, weekly.Runs + monthly.Runs);
            Assert.True(weekly.isRunning && monthly.isRunning);
            Assert.False(never.isRunning);
            weekly.Stop();
            monthly.Stop();
        }
    }
}
