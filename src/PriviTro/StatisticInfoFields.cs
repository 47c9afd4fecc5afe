/*
 * Gathers string constants used as field keys for statistic records, so callers share one spelling
 * instead of repeating literals. Each constant's value is the same text as its own identifier.
 * Many metrics come as families: a base key and an InSeconds variant, each with Min, Max and
 * Average forms, plus a Count key for the average.
 */
namespace PriviTro {
    public static class StatisticInfoFields {
        /// <summary>
        /// Changing a constant's string changes the key itself. Renaming only the identifier keeps
        /// the key text unchanged.
        /// </summary>
        public const string ID = "ID";
        public const string Name = "Name";
        public const string Type = "Type";
        public const string Interval = "Interval";
        /// <summary>
        /// This is a distinct key from Interval, because its value differs only by the InMs suffix.
        /// </summary>
        public const string IntervalInMs = "IntervalInMs";
        public const string IntervalType = "IntervalType";
        public const string CountCalls = "CountCalls";
        public const string CountConnected = "CountConnected";
        public const string CountTimeout = "CountTimeout";
        public const string CountRejected = "CountRejected";
        public const string CountBusy = "CountBusy";
        public const string CountLost = "CountLost";
        public const string CountDropped = "CountDropped";
        public const string CountAborted = "CountAborted";
        public const string CountVoicemail = "CountVoicemail";
        public const string CountLoggedOff = "CountLoggedOff";
        public const string CountTransferred = "CountTransferred";
        public const string CountCallback = "CountCallback";
        public const string WaitingTime = "WaitingTime";
        public const string WaitingTimeInSeconds = "WaitingTimeInSeconds";
        public const string MinWaitingTime = "MinWaitingTime";
        public const string MinWaitingTimeInSeconds = "MinWaitingTimeInSeconds";
        public const string MaxWaitingTime = "MaxWaitingTime";
        public const string MaxWaitingTimeInSeconds = "MaxWaitingTimeInSeconds";
        public const string AverageWaitingTime = "AverageWaitingTime";
        public const string AverageWaitingTimeInSeconds = "AverageWaitingTimeInSeconds";
        /// <summary>
        /// This is a separate key from AverageWaitingTime, so the two must keep different strings.
        /// </summary>
        public const string CountAverageWaitingTime = "CountAverageWaitingTime";
        public const string CallingTime = "CallingTime";
        public const string CallingTimeInSeconds = "CallingTimeInSeconds";
        public const string MinCallingTime = "MinCallingTime";
        public const string MinCallingTimeInSeconds = "MinCallingTimeInSeconds";
        public const string MaxCallingTime = "MaxCallingTime";
        public const string MaxCallingTimeInSeconds = "MaxCallingTimeInSeconds";
        public const string AverageCallingTime = "AverageCallingTime";
        public const string AverageCallingTimeInSeconds = "AverageCallingTimeInSeconds";
        public const string CountAverageCallingTime = "CountAverageCallingTime";
        public const string AssignedUsers = "AssignedUsers";
        /// <summary>
        /// This is a distinct key alongside AssignedUsers, with its own AsString suffix.
        /// </summary>
        public const string AssignedUsersAsString = "AssignedUsersAsString";
    }
}
