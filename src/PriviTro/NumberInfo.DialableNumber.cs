namespace PriviTro
{
    public static partial class NumberInfo
    {
        /// <summary>
        /// The internal number of the queue controller hotlines user, under which the controller
        /// itself is dialled (announcements are played by dialling it with 900/901 and a key
        /// behind). Empty while that user or its number is not known.
        /// </summary>
        public static string DialableNumber => UserInfo.GetInternalNumber(UserInfo.QueueControllerHotlinesUserName);
    }
}
