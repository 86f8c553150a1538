/*
 * Wraps log4net behind static calls for each level, caching one ILog per Type in a dictionary
 * shared by all threads. The object overloads log under the caller's runtime type, taken with
 * GetType, so a null source throws before anything is logged. The plain overloads check the level
 * before logging. The overloads that take an exception hand the message and exception straight to
 * log4net.
 */
using log4net;
using log4net.Config;
using System;
using System.Collections.Concurrent;

namespace TaskCenter
{
	internal class Log4NetHelper
	{
		private static readonly ConcurrentDictionary<Type, ILog> _loggers =
			new ConcurrentDictionary<Type, ILog>();

		/// <summary>
		/// The check and the add are separate steps, so two threads may both fetch a logger for the
		/// same type. TryAdd keeps only the first one stored, and the other caller still returns
		/// the logger it fetched.
		/// </summary>
		private static ILog GetLogger(Type source)
		{
			if (_loggers.ContainsKey(source))
			{
				return _loggers[source];
			}
			var log = LogManager.GetLogger(source);
			_loggers.TryAdd(source, log);
			return log;
		}

		#region Debug Log

		public static void Debug(object source, string message)
		{
			Debug(source.GetType(), message);
		}

		/// <summary>
		/// The message is a string.Format pattern, so a literal brace in it must be doubled or
		/// formatting throws.
		/// </summary>
		public static void Debug(object source, string message,params object[] ps)
		{
			Debug(source.GetType(), string.Format(message,ps));
		}

		public static void Debug(Type source, string message)
		{
			var log = GetLogger(source);

			// With Debug off, the message is never passed to log4net.
			if (log.IsDebugEnabled)
				log.Debug(message);
		}
		#endregion

		#region Info Log

		public static void Info(object source, object message)
		{
			Info(source.GetType(), message);
		}

		public static void Info(Type source, object message)
		{
			var log = GetLogger(source);

			if (log.IsInfoEnabled)
				log.Info(message);
		}
		#endregion

		#region Warn Log

		public static void Warn(object source, object message)
		{
			Warn(source.GetType(), message);
		}

		public static void Warn(Type source, object message)
		{
			var log = GetLogger(source);

			if (log.IsWarnEnabled)
				log.Warn(message);
		}
		#endregion

		#region Error Log

		public static void Error(object source, object message)
		{
			Error(source.GetType(), message);
		}

		public static void Error(Type source, object message)
		{
			var log = GetLogger(source);

			if (log.IsErrorEnabled)
				log.Error(message);
		}
		#endregion

		#region Fatal Log

		public static void Fatal(object source, object message)
		{
			Fatal(source.GetType(), message);
		}

		public static void Fatal(Type source, object message)
		{
			var log = GetLogger(source);

			if (log.IsFatalEnabled)
				log.Fatal(message);
		}
		#endregion

		#region Debug Exception Log
		public static void Debug(object source, object message, Exception exception)
		{
			Debug(source.GetType(), message, exception);
		}

		/// <summary>
		/// Unlike the plain overloads above, these make no IsDebugEnabled-style check of their own
		/// before calling log4net.
		/// </summary>
		public static void Debug(Type source, object message, Exception exception)
		{
			var log = GetLogger(source);

			log.Debug(message, exception);
		}
		#endregion

		#region Info Exception Log
		public static void Info(object source, object message, Exception exception)
		{
			Info(source.GetType(), message, exception);
		}

		public static void Info(Type source, object message, Exception exception)
		{
			var log = GetLogger(source);

			log.Info(message, exception);
		}
		#endregion

		#region Warn Exception Log

		public static void Warn(object source, object message, Exception exception)
		{
			Warn(source.GetType(), message, exception);
		}

		public static void Warn(Type source, object message, Exception exception)
		{
			var log = GetLogger(source);

			log.Warn(message, exception);
		}
		#endregion

		#region Error Exception Log

		public static void Error(object source, object message, Exception exception)
		{
			Error(source.GetType(), message, exception);
		}

		public static void Error(Type source, object message, Exception exception)
		{
			var log = GetLogger(source);

			log.Error(message, exception);
		}
		#endregion

		#region Fatal Exception Log

		public static void Fatal(object source, object message, Exception exception)
		{
			Fatal(source.GetType(), message, exception);
		}

		public static void Fatal(Type source, object message, Exception exception)
		{
			var log = GetLogger(source);

			log.Fatal(message, exception);
		}
		#endregion
	}
}
