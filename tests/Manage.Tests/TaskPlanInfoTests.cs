/*
 * Checks that a TaskPlanInfo written with ToString and read back with FromString keeps its fields.
 * It also checks how the trigger times are built, either from a semicolon list of defined times or
 * from an interval counted from StartTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaskCenter;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// CustomerController's task jobs keep a plan as TaskPlanInfo.ToString() and read it back with FromString.
    /// </summary>
    public class TaskPlanInfoTests
    {
        [Fact]
        public void WeeklyPlanSurvivesTheRoundTrip()
        {
            var plan = new TaskPlanInfo
            {
                Name = "backup",
                Actions = "mail",
                TaskType = TaskTYPE.PerWeek,
                TaskTypeInterval = 2,
                StartTime = new DateTime(2026, 3, 2, 8, 0, 0),
                DayOfWeeks = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Friday },
                TigerType = TigerTYPE.Message
            };

            var back = TaskPlanInfo.FromString(plan.ToString());

            Assert.Equal("backup", back.Name);
            Assert.Equal("mail", back.Actions);
            Assert.Equal(TaskTYPE.PerWeek, back.TaskType);
            Assert.Equal(2, back.TaskTypeInterval);
            Assert.Equal(plan.StartTime, back.StartTime);
            // The weekdays come back in the order they were given.
            Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Friday }, back.DayOfWeeks.ToArray());
            Assert.Equal(TigerTYPE.Message, back.TigerType);
        }

        [Fact]
        public void DefinedTimesSurviveTheRoundTripSortedAndUnparsableOnesAreSkipped()
        {
            var plan = new TaskPlanInfo { TaskType = TaskTYPE.PerDay, DefinedTigerTime = "12:00;08:30;nonsense" };

            var back = TaskPlanInfo.FromString(plan.ToString());

            Assert.Equal("12:00;08:30;nonsense", back.DefinedTigerTime);
            // The defined string is kept as typed, but TigerTimes holds only the parseable
            // entries, sorted: 08:30, then 12:00.
            Assert.Equal(new[] { "08:30", "12:00" }, back.TigerTimes.Values.ToArray());
            // 30600 is 8 × 3600 + 30 × 60, so the first key matches 08:30 counted in seconds.
            Assert.Equal(30600d, back.TigerTimes.Keys[0]);
        }

        [Fact]
        public void IntervalExpandsFromStartTimeAndWrapsPastMidnightOnce()
        {
            var plan = new TaskPlanInfo { StartTime = new DateTime(2026, 3, 2, 8, 0, 0), TigerIntervalMinute = 360 };

            // Stepping 360 minutes from 08:00 gives 14:00, 20:00 and then 02:00 the next day; one
            // more step would be 08:00 again. The four times therefore come out sorted from 02:00.
            Assert.Equal(new[] { "02:00:00", "08:00:00", "14:00:00", "20:00:00" }, plan.TigerTimes.Values.ToArray());

            var back = TaskPlanInfo.FromString(plan.ToString());
            Assert.Equal(360d, back.TigerIntervalMinute);
            // The read-back plan must rebuild the same four times from the stored interval.
            Assert.Equal(plan.TigerTimes.Values.ToArray(), back.TigerTimes.Values.ToArray());
        }
    }
}
