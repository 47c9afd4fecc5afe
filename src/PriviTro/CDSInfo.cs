using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gurock.SmartInspect;
using IpPbxSrv;
using PlugInInterface.Enums;
using SharedExtensions;
using SWConfigDataClientLib.Proxies.Files;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// The members of the main version that the older pieces (CDSCache*.cs) lack: the COM
    /// configuration object, the PBX-side store of binary configuration items and the upload of
    /// files and call-routing scripts to the PBX.
    /// </summary>
    public static partial class CDSInfo
    {
        /// <summary>
        /// The PBX's COM configuration object, made by Init.
        /// </summary>
        public static PBXConfig PBXConfig => PBXConfigCDS;

        /// <summary>
        /// The internal numbers (with Public the public numbers) that the PBX gives the user, as
        /// last read from it; fax numbers are left out.
        /// </summary>
        public static System.Collections.Generic.List<string> GetUserNumbers(string UserName, bool Public)
        {
            if (!UserInfo.TryGetUserIDFromUserName(UserName, out string ID) || !int.TryParse(ID, out int UserID))
                return new System.Collections.Generic.List<string>();
            using (new Lock(LockInternalNumberEnum, LockType.Reader))
                return (Public ? PublicNumbers?.PrimaryCollection.Where(Number => Number.UserID == UserID).Select(Number => Number.Number)
                    : InternalNumbers?.PrimaryCollection.Where(Number => Number.UserID == UserID && !Version7Wrapper.IsFaxNumber(Number)).Select(Number => Number.Number))?.ToList() ?? new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Stores a binary item of the global configuration in the PBX: a file of the
        /// QueueController user named Key, in the category Section.
        /// </summary>
        public static RESULT UploadGlobalConfigBinaryItem(string Section, string Key, byte[] Content) =>
            UploadFile(Key, Content, string.Empty, Section, string.Empty, false, QueueControllerUser?.UserID ?? 0);

        /// <summary>
        /// A table is stored as its XML with schema, as DataTable.ReadXml reads it back.
        /// </summary>
        public static RESULT UploadGlobalConfigBinaryItem(string Section, string Key, DataTable Table)
        {
            using (var Stream = new MemoryStream())
            {
                Table.WriteXml(Stream, XmlWriteMode.WriteSchema);
                return UploadGlobalConfigBinaryItem(Section, Key, Stream.ToArray());
            }
        }

        /// <summary>
        /// The content of a binary item of the global configuration; empty when there is none.
        /// </summary>
        public static byte[] DownloadGlobalConfigBinaryItem(string Section, string Key)
        {
            try
            {
                if (FilesFacade != null && QueueControllerUser != null)
                {
                    var File = FilesFacade.GetFileList(Key, FileScope.MY_FILE, new[] { Section }, QueueControllerUser.UserID, true).Cast<FileListEntry>().FirstOrDefault(Entry => Entry.Name == Key);
                    if (File != null)
                        return FilesFacade.GetIpPbxFileBuffer(File, false);
                }
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CDSCache:DownloadGlobalConfigBinaryItem", ex);
            }
            return new byte[0];
        }

        /// <summary>
        /// Stores a file in the PBX, replacing one of the same name: a PBX-wide file, or a file
        /// of the user UserID.
        /// </summary>
        public static RESULT UploadFile(string FileName, byte[] Content, string Description, string Category, string Culture, bool IsVelvodexFile, int UserID)
        {
            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UploadFile:" + Category, FileName);
            if (FilesFacade == null || (!IsVelvodexFile && UserID == 0))
                return RESULT.NotOK;
            try
            {
                FilesFacade.AddIpPbxFile(FileName, IsVelvodexFile ? FileScope.VELVODEX_FILE : FileScope.MY_FILE, Category, IsVelvodexFile ? 0 : UserID, false, false, Description, false, false, Culture, Content, true);
                return RESULT.OK;
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CDSCache:UploadFile", ex);
                return RESULT.NotOK;
            }
        }

        /// <summary>
        /// The call-routing scripts of a kind (the files in Scripts\User or Scripts\Conference).
        /// </summary>
        private static string[] CallRoutingFiles(string Kind)
        {
            var Folder = Path.Combine(Application.StartupPath, "Scripts", Kind);
            return Directory.Exists(Folder) ? Directory.GetFiles(Folder) : new string[0];
        }

        private static void UploadCallRoutingFiles(string Kind, int UserID)
        {
            foreach (var File in CallRoutingFiles(Kind))
                UploadFile(Path.GetFileName(File), System.IO.File.ReadAllBytes(File), string.Empty, "CallRoutingScripts", string.Empty, false, UserID);
        }

        /// <summary>
        /// Gives the user the call routing of a user queue (the scripts in Scripts\User).
        /// </summary>
        public static void UploadUserQueueFiles(string UserID) => UploadCallRoutingFiles("User", UserID.ToInt32());

        /// <summary>
        /// Gives the conference user the call routing of the conference rooms (Scripts\Conference).
        /// </summary>
        public static void UploadConferenceFiles()
        {
            if (UserInfo.TryGetUserIDFromUserName(UserInfo.ConferenceUserName, out string UserID))
                UploadCallRoutingFiles("Conference", UserID.ToInt32());
        }

        /// <summary>
        /// Takes the user queue's scripts away from the user again, so that the user's own call
        /// routing applies.
        /// </summary>
        public static void RestoreUserCallRoutingFiles(string UserID)
        {
            if (FilesFacade == null)
                return;
            var Names = CallRoutingFiles("User").Select(Path.GetFileName).ToList();
            foreach (var File in FilesFacade.GetFileList("%", FileScope.MY_FILE, new[] { "CallRoutingScripts" }, UserID.ToInt32(), false).Cast<FileListEntry>().Where(Entry => Names.Contains(Entry.Name, StringComparer.OrdinalIgnoreCase)).ToList())
                FilesFacade.DeleteIpPbxFile(File.FileID);
        }
    }
}
