namespace PriviTro
{
    /// <summary>
    /// An announcement of a queue: the file, and with Position set the queue position read out
    /// after it from the files Position\Prefix&lt;number&gt;.wav.
    /// </summary>
    class AnnouncementFile
    {
        public string Name = string.Empty;
        public string Position = string.Empty;
        public string Prefix = string.Empty;
    }
}
