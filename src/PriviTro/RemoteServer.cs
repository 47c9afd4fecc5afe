namespace PriviTro
{
    /// <summary>
    /// Another queue server whose users and groups a queue delivers to: its host name, the prefix
    /// dialled in front of its numbers, and the milliseconds its answers are waited for. The local
    /// server is the one with Local set.
    /// </summary>
    public class RemoteServer
    {
        public string Name = string.Empty;
        public string DialPrefix = string.Empty;
        public int Timeout = 1000;
        public bool Local;

        public override string ToString() => $"{Name} ({DialPrefix})";
    }
}
