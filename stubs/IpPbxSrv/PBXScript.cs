// Stand-in for the PBX host's call-routing script objects (IpPbxSrv PBXScript and PBXScriptUser of
// SwyxWare), which these machines lack: the script that runs for a call, and the user whose call
// routing it is. Audio files are the PBX's stored files (PbxConfiguration.json, by file name); their
// length is read from the WAV header.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using SWConfigDataClientLib;

namespace IpPbxSrv
{
    public class PBXScript
    {
        /// <summary>Whole seconds of the stored audio file; 0 when the PBX has no such file.</summary>
        public int GetAudioFileLength(string File) => (int)AudioLength(File).TotalSeconds;

        public void Sleep(int Milliseconds) => Thread.Sleep(Milliseconds);

        /// <summary>
        /// The playing time of a stored WAV file: the size of its data chunk divided by the bytes
        /// per second its fmt chunk gives. Folders in the name are ignored.
        /// </summary>
        internal static TimeSpan AudioLength(string File)
        {
            var Host = PbxHost.Connect("localhost");
            var Name = Path.GetFileName((File ?? string.Empty).Replace('\\', '/'));
            byte[] Content;
            lock (Host.Data)
                Content = Host.Data.Files.FirstOrDefault(f => string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase))?.Content;
            if (Content == null || Content.Length < 12)
                return TimeSpan.Zero;
            int BytesPerSecond = 0;
            for (int Offset = 12; Offset + 8 <= Content.Length; Offset += 8 + BitConverter.ToInt32(Content, Offset + 4))
            {
                var Chunk = System.Text.Encoding.ASCII.GetString(Content, Offset, 4);
                if (Chunk == "fmt " && Offset + 16 <= Content.Length)
                    BytesPerSecond = BitConverter.ToInt32(Content, Offset + 16);
                if (Chunk == "data" && BytesPerSecond > 0)
                    return TimeSpan.FromSeconds((double)(uint)BitConverter.ToInt32(Content, Offset + 4) / BytesPerSecond);
            }
            return TimeSpan.Zero;
        }
    }

    public class PBXScriptUser
    {
        public PBXScriptUser(string Name, int State)
        {
            this.Name = Name;
            this.State = State;
        }

        public string Name { get; }

        /// <summary>The user's state, numbered as IpPbxSrv.UserState.</summary>
        public int State { get; }
    }
}
