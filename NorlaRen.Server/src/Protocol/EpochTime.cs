/*
 * Converts between DateTime and a count of milliseconds since the Unix epoch, the form in which
 * native ban expiry times arrive.
 */
using System;

namespace NorlaRen.Server.Protocol
{
	struct EpochTime
	{
		static DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		long _millisecondsFromEpoch;

		public EpochTime(long millisecondsFromEpoch)
		{
			this._millisecondsFromEpoch = millisecondsFromEpoch;
		}

		public EpochTime(DateTime dateTime)
		{
			// Local times are converted to UTC first, and fractions of a millisecond are truncated
			// toward zero.
			this._millisecondsFromEpoch = (long)(dateTime.ToUniversalTime() - EpochTime.Epoch).TotalMilliseconds;
		}

		public static explicit operator Int64(EpochTime epochTime)
		{
			return epochTime._millisecondsFromEpoch;
		}

		public static explicit operator EpochTime(Int64 millisecondsFromEpoch)
		{
			return new EpochTime(millisecondsFromEpoch);
		}

		public static implicit operator DateTime(EpochTime epochTime)
		{
			// Returns a UTC DateTime; for example, 86,400,000 ms gives the epoch plus one day.
			return Epoch.Add(TimeSpan.FromMilliseconds(epochTime._millisecondsFromEpoch));
		}

		public static implicit operator EpochTime(DateTime dateTime)
		{
			return new EpochTime(dateTime);
		}

		public long GetTimeInMillis()
		{
			return _millisecondsFromEpoch;
		}
	}
}
