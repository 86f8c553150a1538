using System;
using System.Linq;
using System.Timers;

namespace TaskCenter
{
	/// <summary>
	/// 当前定时任务的抽象基类,即所有的定时任务继承自该对象
	/// </summary>
	public abstract class AbstractTask
	{


		/// <summary>
		/// 任务的名称
		/// </summary>
		public String TaskName { get; set; }
		/// <summary>
		/// 任务的开始时间,即从这个时间开始执行任务
		/// </summary>
		public DateTime StartTime { get; set; }

		/// <summary>
		/// 任务是否已经运行
		/// </summary>
		public bool isRunning { get; private set; }

		/// <summary>
		/// 定时器对象
		/// </summary>
		private Timer timer = new Timer();
		/// <summary>
		/// 当前时间
		/// </summary>
		DateTime curDate;
		/// <summary>
		/// 模拟当前触发的时间
		/// </summary>
		private DateTime CurTigerTime { get; set; }

		/// <summary>
		/// 检查并且获取下次执行的时间
		/// </summary>
		private void processNextTime()
		{
			curDate = DateTime.Now;


			// Whole days between today and the last trigger date, e.g. last trigger on the 1st and
			// today the 5th gives 4.
			int days = (int)(curDate.Date - CurTigerTime.Date).TotalDays;

			// 补齐中间漏掉的日期
			if (days > 1)
			{
				// Moves the trigger date to yesterday so the search below starts close to today,
				// e.g. the 1st plus 3 days is the 4th.
				CurTigerTime = CurTigerTime.AddDays(days - 1);
			}
			DateTime tempStartTime = getNextTime(CurTigerTime);
			// Milliseconds from now to the next trigger; zero or less means no future time was
			// found, such as a one-time task already past.
			double interval = (tempStartTime - curDate).TotalMilliseconds;
			if (interval > 0)
			{
				Log4NetHelper.Info(this, String.Format("{0} 下次执行时间{1} 时间间隔{2}", TaskInfo.Actions, tempStartTime, interval));
				// One-shot timer: AutoReset is off, so each Elapsed re-arms the timer through
				// processNextTime. A trigger further ahead than the timer can wait (about 24.8 days)
				// wakes it early, and the wake only re-arms it.
				this.timer.Interval = Math.Min(interval, int.MaxValue);
				this.timer.AutoReset = false;
				this.timer.Enabled = true;
				// 同步
				CurTigerTime = tempStartTime;
			}
			// False when no future trigger exists, so the task stops scheduling itself.
			isRunning = interval > 0;
		}

		/// <summary>
		/// 执行定时任务
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Disabled first so the next interval is computed from the current time before Run
			// executes; Run only when the trigger time has come.
			this.timer.Enabled = false;
			bool due = DateTime.Now >= CurTigerTime;
			this.processNextTime();
			if (due) this.Run();
		}

		/// <summary>
		/// 具体任务执行内容,即实现该方法来实现相关内容
		/// </summary>
		protected abstract void Run();

		/// <summary>
		/// 启动任务
		/// </summary>
		public void Start()
		{
			// The handler is taken off first, so a restart keeps one handler and one Run per tick.
			this.timer.Elapsed -= new ElapsedEventHandler(Timer_Elapsed);
			this.timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
			// 同步程序的启动时间
			CurTigerTime = this.TaskInfo.StartTime;
			processNextTime();
		}

		/// <summary>
		/// 停止任务
		/// </summary>
		public void Stop()
		{
			if (this.timer != null)
			{
				this.timer.Stop();
				this.timer.Enabled = false;
			}
			isRunning = false;
		}

		#region 时间计划任务

		/// <summary>
		/// 下次执行时间
		/// </summary>
		/// <param name="curDateTime"></param>
		/// <returns></returns>
		private DateTime getNextTime(DateTime curDateTime)
		{
			DateTime TimeNext = DateTime.MinValue;

			TaskTYPE taskType = this.TaskInfo.TaskType;
			switch (taskType)
			{
				case TaskTYPE.OneTimes:
					// A one-time task always looks at StartTime's date and never advances to a
					// later day.
					TimeNext = calTigerTime(TaskInfo.StartTime);
					break;
				case TaskTYPE.PerDay:
					// Advances one day at a time until a trigger later than curDate is found.
					do
					{
						TimeNext = calTigerTime(curDateTime);
						curDateTime = curDateTime.Date.AddDays(1);
					} while ((TimeNext - curDate).TotalMilliseconds <= 0); // 过期时间类
					break;
				case TaskTYPE.PerWeek:
					// No listed weekday: no next time.
					if (TaskInfo.DayOfWeeks == null || TaskInfo.DayOfWeeks.Count == 0) break;
					do
					{
						// A day that is not listed gives no trigger time.
						TimeNext = TaskInfo.DayOfWeeks.Contains(curDateTime.DayOfWeek) ? calTigerTime(curDateTime) : DateTime.MinValue;
						curDateTime = curDateTime.Date.AddDays(1);
						// Skips to the next listed weekday.
						while (!TaskInfo.DayOfWeeks.Contains(curDateTime.DayOfWeek))
						{
							curDateTime = curDateTime.Date.AddDays(1);
						}
					} while ((TimeNext - curDate).TotalMilliseconds <= 0); // 过期时间类
					break;
				case TaskTYPE.PerMonth:
					// 每月执行
					if (TaskInfo.DaysOfMonth == null || TaskInfo.DaysOfMonth.Count == 0) break;
					do
					{
						// A day that is not listed gives no trigger time.
						TimeNext = TaskInfo.DaysOfMonth.Contains(curDateTime.Day) ? calTigerTime(curDateTime) : DateTime.MinValue;

						curDateTime = curDateTime.Date.AddDays(1);
						// Skips to the next listed day of the month.
						while (!TaskInfo.DaysOfMonth.Contains(curDateTime.Day))
						{
							curDateTime = curDateTime.Date.AddDays(1);
						}
					} while ((TimeNext - curDate).TotalMilliseconds <= 0); // 过期时间类
					break;
				default:
					break;
			}
			return TimeNext;
		}
		/// <summary>
		/// 根据日期计算当天最近的触发时间
		/// </summary>
		/// <param name="curDatetime"></param>
		/// <returns></returns>
		private DateTime calTigerTime(DateTime curDatetime)
		{
			DateTime startTime = DateTime.MinValue;
			// With no trigger times the date itself is the trigger, including its time of day.
			if (TaskInfo.TigerTimes == null || TaskInfo.TigerTimes.Count == 0)
			{
				return curDatetime;
			}

			// Keys are seconds since midnight in ascending order, so the first time still ahead of
			// curDate is the earliest one.
			foreach (double key in TaskInfo.TigerTimes?.Keys)
			{
				String timeStr = TaskInfo.TigerTimes[key];
				String dateTimeStr = curDatetime.Date.ToString("yyyy-MM-dd") + " " + timeStr;
				DateTime tempTime = DateTime.MinValue;
				DateTime.TryParse(dateTimeStr, out tempTime);
				if (tempTime != DateTime.MinValue)
				{
					if ((tempTime - curDate).TotalMilliseconds > 0)
					{
						startTime = tempTime;
						break;
					}
				}
			}

			// MinValue when every time of this day has already passed.
			return startTime;
		}
		#endregion

		/// <summary>
		/// 任务的计划信息
		/// </summary>
		public TaskPlanInfo TaskInfo { get; set; }
	}
	/// <summary>
	/// 任务的执行类型
	/// </summary>
	public enum TaskTYPE : int
	{
		PerDay = 0,//每天执行
		PerWeek = 1,//每周执行
		PerMonth = 2,//每月执行
		OneTimes = 3,//一次性任务
		Sequential = 4,
		PeriodCycle = 5
	}
}
