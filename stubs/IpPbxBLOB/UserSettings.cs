// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// a user's client settings (name keys and line keys) as the binary block the PBX stores with the
// user. The stand-in PBX keeps the block as JSON text.
using System.Text;
using Newtonsoft.Json;

namespace IpPbxBLOB
{
    public class CNameKeySetting
    {
        public string Title;
        public string DialNumber;
        public int DialImmdediately;
        public int DeleteBeforeDial;
    }

    public class CLineKeySetting
    {
        public string Title;
        public int EnableWrapUpTime;
        public int WrapUpTimeout;
        public int HideDialNumber;
        public int LineDisabled;
    }

    public class UserSettings
    {
        public int m_iNumberOfNameKeys;
        public int m_iNumberOfLineKeys;
        public CNameKeySetting[] m_NameKeySettings = new CNameKeySetting[0];
        public CLineKeySetting[] m_LineKeySettings = new CLineKeySetting[0];

        /// <summary>Reads the settings from a block; an empty block leaves the defaults.</summary>
        public void SetBLOB(byte[] Block)
        {
            if (Block != null && Block.Length > 0)
                JsonConvert.PopulateObject(Encoding.UTF8.GetString(Block), this);
        }

        public byte[] GetBLOB() => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this));
    }
}
