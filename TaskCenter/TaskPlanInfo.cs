/*
 * Holds a task's schedule: its repeat type, weekdays, days of the month, start time and daily
 * trigger times, and turns it into a pipe-separated key=value string and back. Trigger times are
 * kept in a sorted list keyed by seconds since midnight, which AbstractTask.calTigerTime walks in
 * order. Three inputs fill it: the TigerIntervalMinute setter, the DefinedTigerTime setter and the
 * tigertimes key in FromString. Entries are only added, never removed, and a time already present
 * is skipped. The interval setter reads StartTime, so StartTime must be set before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaskCenter
{
	/// <summary>
	/// 任务的时间信息
	/// </summary>
	public class TaskPlanInfo
	{
		/// <summary>
		/// 任务的类型,每天执行或者每周执行或者每月执行,详见定义
		/// </summary>
		public TaskTYPE TaskType { get; set; }
		/// <summary>
		/// 执行任务的时间间隔：小时：0-23，周：1-7，月天：1-31
		/// </summary>
		public int TaskTypeInterval { get; set; }
		/// <summary>
		/// 设置定时执行的时间间隔，结束时间根据StartTime计算
		/// </summary>
		public double TigerIntervalMinute
		{
			get
			{
				return _TigerIntervalMinute;
			}
			set
			{
				_TigerIntervalMinute = value;
				// A StartTime left at MinValue or MaxValue counts as midnight today.
				DateTime tmpTime = StartTime == DateTime.MinValue || StartTime == DateTime.MaxValue ? DateTime.Today : StartTime;
				DateTime tmpEndTime = tmpTime.AddMinutes(value);
				// Steps from the start by the interval up to midnight two days after the start
				// date, inclusive. Example: StartTime 08:00, value 360 gives 14:00, 20:00, 02:00,
				// 08:00 and 00:00, stored as keys 50400, 72000, 7200, 28800 and 0. A value of zero
				// or less adds nothing.
				while (value > 0 && (tmpEndTime - tmpTime.Date).TotalDays <= 2)
				{
					// The key is the time of day in seconds, so 14:00 gives 50400.
					double key = double.Parse(String.Format("{0}", tmpEndTime.TimeOfDay.TotalSeconds));
					String val = tmpEndTime.ToString("HH:mm:ss");
					if (_TigerTimes == null) _TigerTimes = new SortedList<double, string>();
					if (!_TigerTimes.ContainsKey(key))
					{
						_TigerTimes.Add(key, val);
					}
					// 下次时间
					tmpEndTime = tmpEndTime.AddMinutes(value);
				}
			}
		}
		private double _TigerIntervalMinute;
		/// <summary>
		/// 每周执行的日期集合 :   周日-周六：0-6
		/// </summary>
		public List<DayOfWeek> DayOfWeeks { get; set; }

		/// <summary>
		/// 每月执行的日期(天)集合
		/// </summary>
		public List<int> DaysOfMonth { get; set; }

		/// <summary>
		/// 每年执行的月份
		/// </summary>
		public List<DayOfWeek> MonthOfMonth { get; set; }
		/// <summary>
		/// 计划任务的名称
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 计划任务执行的操作
		/// </summary>
		public string Actions { get; set; }

		/// <summary>
		/// 任务触发类型
		/// </summary>
		public TigerTYPE TigerType { get; set; }
		/// <summary>
		/// 自定义时间
		/// </summary>
		public string DefinedTigerTime
		{
			get
			{
				return _definedtigertime;
			}
			set
			{
				_definedtigertime = value;
				if ("" != value)
				{
					// Each part between semicolons is parsed as a time on today's date, and a part
					// that fails to parse is skipped. Each stored value is the part's text as
					// given.
					String[] dts = value.Split(";".ToArray());
					if (_TigerTimes == null) _TigerTimes = new SortedList<double, string>();
					foreach (String d in dts)
					{
						DateTime dtmTmp = DateTime.MinValue;
						if (DateTime.TryParse(DateTime.Today.Date.ToString("yyyy-MM-dd") + " " + d, out dtmTmp))
						{
							double key = double.Parse(String.Format("{0}", dtmTmp.TimeOfDay.TotalSeconds));
							if (!_TigerTimes.ContainsKey(key))
							{
								_TigerTimes.Add(key, d);
							}
						}
					}
				}
			}
		}
		private string _definedtigertime;
		/// <summary>
		/// 任务开始时间
		/// </summary>
		public DateTime StartTime { get; set; }
		/// <summary>
		/// 定时任务器
		/// </summary>
		public SortedList<double, string> TigerTimes
		{
			get
			{
				return _TigerTimes;
			}
			private set
			{
				// Merges into any times already present instead of replacing them.
				if (_TigerTimes == null) _TigerTimes = new SortedList<double, string>();
				foreach (double key in value.Keys)
				{
					if (!_TigerTimes.ContainsKey(key))
					{
						_TigerTimes.Add(key, value[key]);
					}
				}
			}
		}
		private SortedList<double, string> _TigerTimes;//定时任务器

		public override string ToString()
		{
			String dow = "";
			if (DayOfWeeks != null)
			{
				foreach (DayOfWeek d in DayOfWeeks)
				{
					dow += ("" == dow ? "" : ";") + ((int)d);
				}
			}
			// Writes starttime before tigerintervalminute, so FromString sets StartTime before the
			// interval setter reads it. DaysOfMonth and TigerTimes are not written.
			return
				String.Format("name={0}|Actions={1}|tasktype={2}|tasktypeinterval={3}|starttime={4}|DayOfWeeks={5}|TigerIntervalMinute={6}|TigerType={7}|DefinedTigerTime={8}",
				Name,
				Actions,
				(int)TaskType,
				TaskTypeInterval,
				StartTime.ToString("yyyy-MM-dd HH:mm"),
				dow,
				TigerIntervalMinute,
				(int)TigerType,
				DefinedTigerTime);
		}
		public static TaskPlanInfo FromString(String sTaskPlanInfo)
		{
			TaskPlanInfo taskPlanInfo = new TaskPlanInfo();
			try
			{
				String[] kvs = sTaskPlanInfo.Split("|".ToArray());
				foreach (String kv in kvs)
				{
					String[] nameValue = kv.Split("=".ToArray());
					int t = -1;
					DateTime dTmp = DateTime.MinValue;
					// A part with no "=" or more than one is ignored, as are unknown names. Names
					// match in any case.
					if (nameValue.Length == 2)
					{
						String name = nameValue[0].ToLower();
						switch (name)
						{
							case "tasktype":
								t = -1;
								// int.TryParse leaves 0 when parsing fails, so a non-numeric value
								// passes the check as 0.
								int.TryParse(nameValue[1], out t);
								if (t > -1)
								{
									taskPlanInfo.TaskType = (TaskTYPE)t;
								}
								break;
							case "tasktypeinterval":
								t = -1;
								int.TryParse(nameValue[1], out t);
								if (t > -1)
								{
									taskPlanInfo.TaskTypeInterval = t;
								}
								break;
							case "name":
								taskPlanInfo.Name = nameValue[1];
								break;
							case "actions":
								taskPlanInfo.Actions = nameValue[1];
								break;
							case "starttime":
								dTmp = DateTime.MinValue;
								// On failure TryParse leaves MinValue, which the check below
								// rejects.
								DateTime.TryParse(nameValue[1], out dTmp);
								if (DateTime.MinValue != dTmp)
								{
									taskPlanInfo.StartTime = dTmp;
								}
								break;
							case "tigertype":
								t = -1;
								int.TryParse(nameValue[1], out t);
								if (t > -1)
								{
									taskPlanInfo.TigerType = (TigerTYPE)t;
								}
								break;
							case "tigerintervalminute":
								double _TigerIntervalMinute = -1;
								double.TryParse(nameValue[1], out _TigerIntervalMinute);
								if (_TigerIntervalMinute > -1)
								{
									taskPlanInfo.TigerIntervalMinute = _TigerIntervalMinute;
								}
								break;
							case "definedtigertime":
								taskPlanInfo.DefinedTigerTime = nameValue[1];
								break;
							case "tigertimes":
								String[] dts = nameValue[1].Split(";".ToArray());
								for (int i = 0; i < dts.Length; i++)
								{
									String d = dts[i];
									DateTime dtmTmp = DateTime.MinValue;
									DateTime.TryParse(DateTime.Today.Date.ToString("yyyy-MM-dd") + " " + d, out dtmTmp);
									if (dtmTmp != DateTime.MinValue)
									{
										double key = double.Parse(String.Format("{0}", dtmTmp.TimeOfDay.TotalSeconds));
										// Assigning goes through the private setter, which creates
										// the list when it is missing.
										if (taskPlanInfo.TigerTimes == null) taskPlanInfo.TigerTimes = new SortedList<double, string>();
										if (!taskPlanInfo.TigerTimes.ContainsKey(key))
										{
											taskPlanInfo.TigerTimes.Add(key, d);
										}
									}
								}
								break;
							case "dayofweeks":
								dts = nameValue[1].Split(";".ToArray());
								for (int i = 0; i < dts.Length; i++)
								{
									String d = dts[i];
									t = -1;
									// Each number is cast to DayOfWeek, with 0 standing for
									// Sunday.
									int.TryParse(d, out t);
									if (t > -1)
									{
										if (taskPlanInfo.DayOfWeeks == null) taskPlanInfo.DayOfWeeks = new List<DayOfWeek>();
										if (!taskPlanInfo.DayOfWeeks.Contains((DayOfWeek)t))
										{
											taskPlanInfo.DayOfWeeks.Add((DayOfWeek)t);
										}
									}
								}
								break;
							case "daysofmonth":
								dts = nameValue[1].Split(";".ToArray());
								for (int i = 0; i < dts.Length; i++)
								{
									String d = dts[i];
									t = -1;
									int.TryParse(d, out t);
									if (t > -1)
									{
										if (taskPlanInfo.DaysOfMonth == null) taskPlanInfo.DaysOfMonth = new List<int>();
										if (!taskPlanInfo.DaysOfMonth.Contains(t))
										{
											taskPlanInfo.DaysOfMonth.Add(t);
										}
									}
								}
								break;
						}
					}
				}
			}
			catch (Exception ex)
			{

				throw;
			}
			return taskPlanInfo;
		}
	}
}
