namespace PriviTro
{
    /// <summary>An announcement or music file as the announcement lists hand it to the pages: from the PBX's files or the sound files folder.</summary>
    public class Announcement
    {
        public string Name { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string LanguageCode { get; set; } = string.Empty;
        public string Scope { get; set; } = string.Empty;
        public string QueueID { get; set; } = string.Empty;
        public string UserID { get; set; } = string.Empty;
        public string HashCode { get; set; } = string.Empty;
        public string PlayHandler { get; set; } = string.Empty;
    }
}
