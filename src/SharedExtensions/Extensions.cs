/*
 * Defines a lock-kind enum and a formatter that renders TimeSpan values for formats starting with
 * "c"; other formats and values fall back to their own formatting.
 */
using System;


namespace SharedExtensions
{
	/// <summary>
	/// 	Represents the lock types.
	/// </summary>
	public enum LockType
	{
		Reader = 0,
		Writer = 1,
		UpgradableReader = 2,
	}
	
	
	public class TimeSpanFormatter : IFormatProvider, ICustomFormatter
	{
		
		
		public object GetFormat(Type service)
		{
			return service == typeof(ICustomFormatter) ? this : null;
		}
		
		public string Format(string format, object arg, IFormatProvider provider)
		{
			if (format == null)
				return string.Format("{0}", arg);
			
			if (!format.StartsWith("c") || !(arg is TimeSpan))
				return arg is IFormattable ? ((IFormattable)arg).ToString(format, provider) : string.Format("{0}", arg);
			
			// "c" alone sets no day limit; "c3" sets a limit of 3.
			int dCount = format.Length == 1 ? int.MaxValue : int.Parse(format.TrimStart('c'));
			
			// For example, "c2" with 3 days yields "-".
			if (Math.Abs(((TimeSpan)arg).TotalDays) >= dCount)
				return "-";
				
			// Days appear only from one day up: 1.5 hours gives 01:30:00, and 1.5 days gives
			// 1.12:00:00.
			return Math.Abs(((TimeSpan)arg).TotalDays) >= 1 ? string.Format("{0:d\\.hh\\:mm\\:ss}", arg) : 	string.Format("{0:hh\\:mm\\:ss}", arg);
		}
	}

}
