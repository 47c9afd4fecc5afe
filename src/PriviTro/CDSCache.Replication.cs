/*
 * Keeps files in fixed folders under the application's startup path in step with a remote file
 * store reached through FilesFacade, in both directions. UploadFiles is a thread loop: each time
 * its event is signalled, it drains the queued change and rename events, pushing or deleting
 * remote copies through UploadLocalFile and DeleteLocalFile. On a master or stand-alone server it
 * then seeds and watches each folder once. DownloadFiles is a second loop that pulls the files
 * named by replication help entries, and once pulls every file whose description holds an MD5
 * hash. Both directions map folder names to remote categories the same way and compare MD5
 * descriptions and UTC timestamps. Both take a per-key write lock from Globals.LockFiles around
 * the remote write or the local write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Threading;
using Gurock.SmartInspect;
using Microsoft.Win32;
using SWConfigDataClientLib;
using SWConfigDataClientLib.Proxies;
using SWConfigDataClientLib.Proxies.Files;
using SWConfigDataClientLib.Proxies.Users;
using Trace;
using SharedExtensions;
using PlugInInterface.Enums;

// ----------------------------------------------------------------------------
// CDS Cache
// ----------------------------------------------------------------------------

namespace PriviTro
{
  public static partial class CDSInfo
  {
    #region Upload files

    /// <summary>
    /// Runs as a thread body until the thread is aborted. Each pass blocks on
    /// UploadFilesThreadEvent, so nothing is uploaded until another caller sets it. Watchers
    /// created here stay in static fields, which makes their folder seeding happen only once per
    /// process.
    /// </summary>
    private static void UploadFiles()
    {
      Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:Replication");
      while (true)
      {
        try
        {
          // Each pass starts here, including the passes that are re-armed by the Set calls further
          // down.
          Globals.UploadFilesThreadEvent.WaitOne();
          
          Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:Replication:Uploading files to VelvodexWare", UploadChangedFilesQueue);
          // Both queues are drained under a lock on UploadChangedFilesQueue only. Code that adds
          // to either queue has to take that same lock so it can't run while a drain is in
          // progress.
          lock (UploadChangedFilesQueue)
          {
            while (UploadChangedFilesQueue.Count > 0)
            {
              // Peek rather than Dequeue keeps an event at the head until it is handled. That lets
              // a failed upload be retried without losing its place in order.
              FileSystemEventArgs FileChangedEventArgs = UploadChangedFilesQueue.Peek();

              Tracing.Controller.LogObject(Level.Verbose, "QueueController::CDSCache:Replication:File changed event arguments", FileChangedEventArgs);

              // Only Changed and Created events lead to an upload. A file that is missing by then
              // gives NotFound, which is not NotSuccessful, so the event is still dequeued.
              if (FileChangedEventArgs.ChangeType == WatcherChangeTypes.Changed || FileChangedEventArgs.ChangeType == WatcherChangeTypes.Created)
              {
                if (UploadLocalFile(FileChangedEventArgs.FullPath) != RESULT.NotSuccessful)
                {                  
                  // OK and NotFound both remove the event. An unexpected exception inside
                  // UploadLocalFile also comes back as OK, so that event is dropped too rather
                  // than retried.
                  UploadChangedFilesQueue.Dequeue();
                }
                else
                {
                  // A NotSuccessful result leaves the event at the head and ends this drain after a
                  // one-second pause, so the lock is released. The Set re-arms the outer wait, and
                  // the later pass retries the same file.
                  Thread.Sleep(1000);
                  Globals.UploadFilesThreadEvent.Set();                  
                  break;
                }
              }
              else if (FileChangedEventArgs.ChangeType == WatcherChangeTypes.Deleted)
              {
                // The result of DeleteLocalFile is ignored, and the event is dequeued whether or
                // not a remote copy was found or deleted.
                DeleteLocalFile(FileChangedEventArgs.FullPath);
                UploadChangedFilesQueue.Dequeue();
              }

              // Lists the parent folder of the path only for tracing. Nothing is decided from the
              // result.
              Tracing.Controller.LogCollection(Level.Verbose, "QueueController::CDSCache:Replication:Files in folder", Directory.GetFiles(Directory.GetParent(FileChangedEventArgs.FullPath).FullName));
              if (UploadChangedFilesQueue.Count > 0)
              {
                // Sets the event while items remain, which gives one more outer pass after this
                // drain. That pass sees the queue empty and moves on to the watcher checks.
                Globals.UploadFilesThreadEvent.Set();
              }
            }
            // Renames are handled only after every change event has been drained, so a rename is
            // never processed ahead of a change queued before it.
            while (UploadRenamedFilesQueue.Count > 0)
            {
              RenamedEventArgs FileRenamedEventArgs = UploadRenamedFilesQueue.Peek();

              Tracing.Controller.LogObject(Level.Verbose, "QueueController::CDSCache:Replication:File renamed event arguments", FileRenamedEventArgs);

              if (FileRenamedEventArgs.ChangeType == WatcherChangeTypes.Renamed)
              {
                // A rename is replicated as a delete of the old name plus an upload under the new
                // name. The delete runs again on every retry of the same event.
                DeleteLocalFile(FileRenamedEventArgs.OldFullPath);
                if (UploadLocalFile(FileRenamedEventArgs.FullPath) != RESULT.NotSuccessful)
                {                  
                  UploadRenamedFilesQueue.Dequeue();
                }
                else
                {
                  // On failure the rename event stays at the head, and this inner loop peeks it
                  // again after the pause. Unlike the change queue, there is no break here, so the
                  // retry happens inside the same drain.
                  Thread.Sleep(1000);
                  Globals.UploadFilesThreadEvent.Set();
                }
              }

              Tracing.Controller.LogCollection(Level.Verbose, "QueueController::CDSCache:Replication:Files in folder", Directory.GetFiles(Directory.GetParent(FileRenamedEventArgs.FullPath).FullName));
              if (UploadRenamedFilesQueue.Count > 0)
              {
                Globals.UploadFilesThreadEvent.Set();
              }
            }
          }
                              
          // Each watcher is created only while its field is null, so the initial upload of
          // existing files runs once. Script, announcement and skin folders are handled on a
          // master or stand-alone server.
          if (UploadScriptsFileWatcher == null)
          {
            if (IsMasterServer || IsStandAlone)
            {
              // The initial seeding uploads only .ase and .vbs files, but the watcher created
              // below uses the filter "*.*". Later changes to any file in Scripts therefore reach
              // the handlers.
              foreach (string UploadFile in Directory.GetFiles(Path.Combine(Application.StartupPath, "Scripts"), "*.ase"))
              {
                UploadLocalFile(UploadFile);
              }
              foreach (string UploadFile in Directory.GetFiles(Path.Combine(Application.StartupPath, "Scripts"), "*.vbs"))
              {
                UploadLocalFile(UploadFile);
              }
              // The watcher is created after the existing files have been uploaded. Files present
              // at startup go through the loop above, and later edits arrive as events.
              UploadScriptsFileWatcher = new FileSystemWatcher();
              UploadScriptsFileWatcher.Path = Path.Combine(Application.StartupPath, "Scripts");
              // LastWrite covers content edits, and FileName covers create, delete and rename,
              // which matches the four handlers attached below.
              UploadScriptsFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
              UploadScriptsFileWatcher.Filter = "*.*";
              UploadScriptsFileWatcher.Changed += new FileSystemEventHandler(HandleChangedFiles);
              UploadScriptsFileWatcher.Created += new FileSystemEventHandler(HandleChangedFiles);
              UploadScriptsFileWatcher.Deleted += new FileSystemEventHandler(HandleChangedFiles);
              UploadScriptsFileWatcher.Renamed += new RenamedEventHandler(HandleRenamedFiles);
              UploadScriptsFileWatcher.EnableRaisingEvents = true;
              Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Replication:Scripts file watcher created", UploadScriptsFileWatcher);
            }
          }

          if (UploadAnnouncementsFileWatcher == null)
          {
            if (IsMasterServer || IsStandAlone)
            {
              foreach (string UploadFile in Directory.GetFiles(Path.Combine(Application.StartupPath, @"Scripts\Soundfiles"), "*.wav"))
              {
                UploadLocalFile(UploadFile);
              }
              UploadAnnouncementsFileWatcher = new FileSystemWatcher();
              UploadAnnouncementsFileWatcher.Path = Path.Combine(Application.StartupPath, @"Scripts\Soundfiles");
              UploadAnnouncementsFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
              UploadAnnouncementsFileWatcher.Filter = "*.wav";
              UploadAnnouncementsFileWatcher.Changed += new FileSystemEventHandler(HandleChangedFiles);
              UploadAnnouncementsFileWatcher.Created += new FileSystemEventHandler(HandleChangedFiles);
              UploadAnnouncementsFileWatcher.Deleted += new FileSystemEventHandler(HandleChangedFiles);
              UploadAnnouncementsFileWatcher.Renamed += new RenamedEventHandler(HandleRenamedFiles);
              UploadAnnouncementsFileWatcher.EnableRaisingEvents = true;
              Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Replication:Announcements file watcher created", UploadAnnouncementsFileWatcher);
            }
          }

          if (UploadSkinsFileWatcher == null)
          {
            if (IsMasterServer || IsStandAlone)
            {
              foreach (string UploadFile in Directory.GetFiles(Path.Combine(Application.StartupPath, "Skins"), "*.cab"))
              {
                UploadLocalFile(UploadFile);
              }
              UploadSkinsFileWatcher = new FileSystemWatcher();
              UploadSkinsFileWatcher.Path = Path.Combine(Application.StartupPath, "Skins");
              UploadSkinsFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
              UploadSkinsFileWatcher.Filter = "*.cab";
              UploadSkinsFileWatcher.Changed += new FileSystemEventHandler(HandleChangedFiles);
              UploadSkinsFileWatcher.Created += new FileSystemEventHandler(HandleChangedFiles);
              UploadSkinsFileWatcher.Deleted += new FileSystemEventHandler(HandleChangedFiles);
              UploadSkinsFileWatcher.Renamed += new RenamedEventHandler(HandleRenamedFiles);
              UploadSkinsFileWatcher.EnableRaisingEvents = true;
              Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Replication:Skins file watcher created", UploadSkinsFileWatcher);
            }
          }

          // The config and html folders also need the controller user, because their remote
          // entries are stored under that user's ID. They are only watched on a master server, not
          // on a stand-alone one. Until the user is resolved these blocks are skipped and retried
          // on later passes.
          if (QueueControllerUser != null && UploadConfigGlobalFileWatcher == null && IsMasterServer)
          {
            foreach (string UploadFile in Directory.GetFiles(Path.Combine(Application.StartupPath, @"Config\Global"), "*.*"))
            {
              UploadLocalFile(UploadFile);
            }
            UploadConfigGlobalFileWatcher = new FileSystemWatcher();
            UploadConfigGlobalFileWatcher.Path = Path.Combine(Application.StartupPath, @"Config\Global");
            UploadConfigGlobalFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
            UploadConfigGlobalFileWatcher.Filter = "*.*";
            UploadConfigGlobalFileWatcher.Changed += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigGlobalFileWatcher.Created += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigGlobalFileWatcher.Deleted += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigGlobalFileWatcher.Renamed += new RenamedEventHandler(HandleRenamedFiles);
            UploadConfigGlobalFileWatcher.EnableRaisingEvents = true;
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Replication:Global config file watcher created", UploadConfigGlobalFileWatcher);
          }
          
          if (QueueControllerUser != null && UploadConfigUsersFileWatcher == null && IsMasterServer)
          {
            foreach (string UploadFile in Directory.GetFiles(Path.Combine(Application.StartupPath, @"Config\Users"), "*.ini"))
            {
              UploadLocalFile(UploadFile);
            }
            UploadConfigUsersFileWatcher = new FileSystemWatcher();
            UploadConfigUsersFileWatcher.Path = Path.Combine(Application.StartupPath, @"Config\Users");
            UploadConfigUsersFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
            UploadConfigUsersFileWatcher.Filter = "*.ini";
            UploadConfigUsersFileWatcher.Changed += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigUsersFileWatcher.Created += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigUsersFileWatcher.Deleted += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigUsersFileWatcher.Renamed += new RenamedEventHandler(HandleRenamedFiles);
            UploadConfigUsersFileWatcher.EnableRaisingEvents = true;
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Replication:Users file watcher created", UploadConfigUsersFileWatcher);
          }

          if (QueueControllerUser != null && UploadConfigQueuesFileWatcher == null && IsMasterServer)
          {
            foreach (string UploadFile in Directory.GetFiles(Path.Combine(Application.StartupPath, @"Config\Queues"), "*.ini"))
            {
              UploadLocalFile(UploadFile);
            }
            UploadConfigQueuesFileWatcher = new FileSystemWatcher();
            UploadConfigQueuesFileWatcher.Path = Path.Combine(Application.StartupPath, @"Config\Queues");
            UploadConfigQueuesFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
            UploadConfigQueuesFileWatcher.Filter = "*.ini";
            UploadConfigQueuesFileWatcher.Changed += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigQueuesFileWatcher.Created += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigQueuesFileWatcher.Deleted += new FileSystemEventHandler(HandleChangedFiles);
            UploadConfigQueuesFileWatcher.Renamed += new RenamedEventHandler(HandleRenamedFiles);
            UploadConfigQueuesFileWatcher.EnableRaisingEvents = true;
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Replication:Queues file watcher created", UploadConfigQueuesFileWatcher);
          }
          
          if (QueueControllerUser != null && UploadHtmlCustomFileWatcher == null && IsMasterServer)
          {
            foreach (string UploadFile in Directory.GetFiles(Path.Combine(Application.StartupPath, @"Html\Custom"), "*.*"))
            {
              UploadLocalFile(UploadFile);
            }
            UploadHtmlCustomFileWatcher = new FileSystemWatcher();
            UploadHtmlCustomFileWatcher.Path = Path.Combine(Application.StartupPath, @"Html\Custom");
            UploadHtmlCustomFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
            UploadHtmlCustomFileWatcher.Filter = "*.*";
            UploadHtmlCustomFileWatcher.Changed += new FileSystemEventHandler(HandleChangedFiles);
            UploadHtmlCustomFileWatcher.Created += new FileSystemEventHandler(HandleChangedFiles);
            UploadHtmlCustomFileWatcher.Deleted += new FileSystemEventHandler(HandleChangedFiles);
            UploadHtmlCustomFileWatcher.Renamed += new RenamedEventHandler(HandleRenamedFiles);
            UploadHtmlCustomFileWatcher.EnableRaisingEvents = true;
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Replication:Html file watcher created", UploadHtmlCustomFileWatcher);
          }

          // The local file cache of FilesFacade is cleared after every pass, once uploads and
          // seeding are done.
          Tracing.Controller.LogVerbose("QueueController::CDSCache:Replication:Clearing local files cache");
          FilesFacade.ClearLocalFileCache();
                    
        }
        catch (ThreadAbortException)
        {
          Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:Exit thread");
          break;
        }
        catch (Exception Ex)
        {
          Tracing.Controller.TryLogException("QueueController::CDSCache:Replication", Ex);
        }
      }
      Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:Replication");
    }
    
    /// <summary>
    /// Pushes one local file to the remote store when the remote copy is missing or out of date.
    /// NotSuccessful means "retry later" (file in use, or no controller user yet). OK means handled
    /// or skipped, and NotFound means the local file is gone.
    /// </summary>
    private static RESULT UploadLocalFile(string LocalFile)
    {
      try
      {
        if (!File.Exists(LocalFile))
        {
          return RESULT.NotFound;
        }

        string FileName = Path.GetFileName(LocalFile);
        string FileDescription = string.Empty;
        string FileTypeName = string.Empty;
        string FileCategory = string.Empty;
        bool IsVelvodexFile = true;
        bool IsUploadNeeded = false;
        bool IsRemoteFileFound = false;

        // Zero-length files are never uploaded and count as handled. Events for files that are
        // still empty are dropped by the queue.
        if (new FileInfo(LocalFile).Length == 0)
        {
          Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:Replication:No upload needed. File is empty", LocalFile);
          return RESULT.OK;
        }

        // The category comes from the name of the immediate parent folder only. A file in another
        // folder that happens to be called Users or Custom maps the same way.
        switch (Directory.GetParent(LocalFile).Name)
        {
          case "Scripts":
            FileTypeName = "call routing";
            IsVelvodexFile = true;
            FileCategory = "CallRoutingScripts";
            break;
          case "Soundfiles":
            FileTypeName = "announcement";
            IsVelvodexFile = true;
            FileCategory = "Announcements";
            break;
          case "Skins":
            FileTypeName = "skin";
            IsVelvodexFile = true;
            FileCategory = "Skins";
            break;
          case "Global":
            FileTypeName = "global config";
            IsVelvodexFile = false;
            FileCategory = "QueueGlobalConfigFiles";
            break;
          case "Users":
            FileTypeName = "user config";
            IsVelvodexFile = false;
            FileCategory = "QueueUserConfigFiles";
            break;
          case "Queues":
            FileTypeName = "queue config";
            IsVelvodexFile = false;
            FileCategory = "QueueConfigFiles";
            break;
          case "Custom":
            FileTypeName = "html";
            IsVelvodexFile = false;
            FileCategory = "QueueHtmlFiles";
            break;
        }

        // Non-shared categories are stored under the controller user's ID. Without that user,
        // NotSuccessful keeps the event queued until the user is known.
        if (!IsVelvodexFile && QueueControllerUser == null)
        {
          Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:Queue controller user not found, exit...");
          return RESULT.NotSuccessful;
        }

        // The hash and remote lookup only run for a recognised folder. For any other folder both
        // strings stay empty, and the remote check is skipped.
        if (FileTypeName != String.Empty && FileCategory != String.Empty)
        {
          try
          {
            // Calculate the file hash for the local file
            FileStream fs = System.IO.File.OpenRead(LocalFile);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] md5hash = md5.ComputeHash(fs);
            FileDescription = "MD5:" + BitConverter.ToString(md5hash);
            fs.Close();
          }
          catch (IOException)
          {
            Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:File in use, retrying...");
            return RESULT.NotSuccessful;
          }
          catch (Exception Ex)
          {
            // Any other hashing error is only logged. FileDescription then stays empty, which the
            // comparison below treats as "no upload needed".
            Tracing.Controller.TryLogException("QueueController::CDSCache:Replication:Error computing hash value", Ex);
          }


          // Compare the file hash and the modification dates for remote and local files, if hash identical or remote file not older then upload not needed
          foreach (FileListEntry File in FilesFacade.GetFileList(FileName, IsVelvodexFile ? FileScope.VELVODEX_FILE : FileScope.MY_FILE, new string[1] { FileCategory }, IsVelvodexFile ? 0 : QueueControllerUser.UserID, false))
          {
            if (File.Name == FileName)
            {
              IsRemoteFileFound = true;
              DateTime LocalLastWriteFileTime = System.IO.File.GetLastWriteTimeUtc(LocalFile);
              DateTime LocalCreationFileTime = System.IO.File.GetCreationTimeUtc(LocalFile);

              // Upload is skipped when the local hash is unknown, when the hashes match, or when
              // the remote copy is at least as new as both the local write time and the local
              // creation time. For example, remote 10:05 with local write 10:03 and creation 09:00
              // is skipped, but a local write at 10:07 is uploaded.
              if (FileDescription == string.Empty || File.Description == FileDescription || (File.LastModificationUTC.DateTime >= LocalLastWriteFileTime && File.LastModificationUTC.DateTime >= LocalCreationFileTime))
              {
                break;
              }
              IsUploadNeeded = true;
              break;
            }
          }
        }

        // With no same-named remote entry the file is always uploaded. This includes the case
        // where the remote lookup did not run.
        if (!IsRemoteFileFound) { IsUploadNeeded = true; };

        // Upload local file
        if (IsUploadNeeded && (IsMasterServer || IsStandAlone))
        {
          Tracing.Controller.LogString(Level.Message, string.Format("QueueController::CDSCache:Replication:Uploading {0} file", FileTypeName), LocalFile);
          try
          {
            // Creates one write lock per file name on first use. Because the lock is NoRecursion,
            // a second EnterWriteLock for the same name on this thread would throw instead of
            // nesting.
            if (!Globals.LockFiles.ContainsKey(FileName))
            {
              Globals.LockFiles[FileName] = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
            }
            // The upload key here is the bare file name, while DownloadIpPbxFile keys its lock by
            // the full local path. The two directions therefore do not share a lock object.
            Globals.LockFiles[FileName].EnterWriteLock();

            // Upload the file
            FileListEntry File = FilesFacade.AddIpPbxFile(FileName, IsVelvodexFile ? FileScope.VELVODEX_FILE : FileScope.MY_FILE, FileCategory, IsVelvodexFile ? 0 : QueueControllerUser.UserID, false, false, FileDescription, false, false, string.Empty, LocalFile, true, true);
            // Create the replication help entry if needed (do not upload a file)
            if (IsMasterServer)
            {
              Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Replication:Creating replication help file", File);
              // The help entry is named with the new file ID in braces, owned by the controller
              // user, with one byte of content. DownloadFiles on other servers finds entries with
              // this exact description, parses the name back into a Guid, and pulls the referenced
              // file.
              FilesFacade.AddIpPbxFile(String.Format("{0}{1}{2}", "{", File.FileID, "}"), FileScope.MY_FILE, FileCategory, QueueControllerUser.UserID, false, false, "Replication help file", false, false, string.Empty, new byte[] { 255 }, true);
            }
          }
          finally
          {
            // Released in finally, so a failed upload still frees the lock for the next attempt.
            Globals.LockFiles[FileName].TryExitWriteLock();
          }
          Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:Upload completed");
        }
        else
        {
          Tracing.Controller.LogString(Level.Message, String.Format("QueueController::CDSCache:Replication:No upload needed for {0} file", FileTypeName), LocalFile);
        }
        return RESULT.OK;
      }
      catch (IOException)
      {
        Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:File in use, retrying...");
        return RESULT.NotSuccessful;
      }
      catch (Exception Ex)
      {
        // Any other error is logged and then returns OK below, so the caller does not retry it.
        Tracing.Controller.TryLogException("QueueController::CDSCache:Replication", Ex);
      }
      return RESULT.OK;   
    }
    
    /// <summary>
    /// Removes the remote copies of a locally deleted file. It returns OK when at least one
    /// matching remote entry was deleted, NotFound when the listing was empty, and NotOK for an
    /// unrecognised folder or any exception.
    /// </summary>
    private static RESULT DeleteLocalFile(string LocalFile)
    {
      try
      {
        string FileName = Path.GetFileName(LocalFile);
        string FileTypeName = string.Empty;
        string FileCategory = string.Empty;
        bool IsVelvodexFile = true;

        // Uses the same folder-to-category mapping as UploadLocalFile, so both sides look up the
        // same remote entries.
        switch (Directory.GetParent(LocalFile).Name)
        {
          case "Scripts":
            FileTypeName = "call routing";
            IsVelvodexFile = true;
            FileCategory = "CallRoutingScripts";
            break;
          case "Soundfiles":
            FileTypeName = "announcement";
            IsVelvodexFile = true;
            FileCategory = "Announcements";
            break;
          case "Skins":
            FileTypeName = "skin";
            IsVelvodexFile = true;
            FileCategory = "Skins";
            break;
          case "Global":
            FileTypeName = "global config";
            IsVelvodexFile = false;
            FileCategory = "QueueGlobalConfigFiles";
            break;
          case "Users":
            FileTypeName = "user config";
            IsVelvodexFile = false;
            FileCategory = "QueueUserConfigFiles";
            break;
          case "Queues":
            FileTypeName = "queue config";
            IsVelvodexFile = false;
            FileCategory = "QueueConfigFiles";
            break;
          case "Custom":
            FileTypeName = "html";
            IsVelvodexFile = false;
            FileCategory = "QueueHtmlFiles";
            break;          
        }

        if (FileTypeName != String.Empty && FileCategory != String.Empty)
        {
          // Non-shared categories read QueueControllerUser.UserID here without a null check. With
          // no controller user, the exception is swallowed below and NotOK is returned.
          FileListPrimaryCollection FileList = FilesFacade.GetFileList(FileName, IsVelvodexFile ? FileScope.VELVODEX_FILE : FileScope.MY_FILE, new string[1] { FileCategory}, IsVelvodexFile ? 0 : QueueControllerUser.UserID, false);
          if (FileList.Count > 0)
          {
            // Every entry returned by the listing is deleted, not just the first one.
            foreach (FileListEntry File in FileList)
            {
              FilesFacade.DeleteIpPbxFile(File.FileID);
            }
            Tracing.Controller.LogString(Level.Message, String.Format("QueueController::CDSCache:Replication:Deleting {0} file", FileTypeName), LocalFile);
            return RESULT.OK;
          }
          else
          {
            Tracing.Controller.LogString(Level.Message, String.Format("QueueController::CDSCache:Replication:{0} file not found", FileTypeName), LocalFile);
            return RESULT.NotFound;
          }
        }

      }
      catch (Exception) { };
      return RESULT.NotOK;
    }
    
    #endregion
    
    #region Download files

    /// <summary>
    /// Runs as a thread body. Each pass waits for DownloadFilesThreadEvent, pulls files announced
    /// by help entries, and on the first pass with a known controller user pulls every hashed file.
    /// The ten-second sleep at the end runs after every pass, including passes that fail.
    /// </summary>
    private static void DownloadFiles()
    {
      Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:Replication");

      while (true)
      {
        try
        {
          Globals.DownloadFilesThreadEvent.WaitOne();

          Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:Download files from VelvodexWare");

          
          List<string> FileCategories = new List<string>();
          FileCategories.Add("CallRoutingScripts");
          FileCategories.Add("Announcements");
          FileCategories.Add("Skins");
          FileCategories.Add("QueueGlobalConfigFiles");
          FileCategories.Add("QueueUserConfigFiles");
          FileCategories.Add("QueueConfigFiles");
          FileCategories.Add("QueueHtmlFiles");

          // Resolves the controller user by name on each pass until it is found. The help entries
          // and the non-shared categories both depend on it.
          if (QueueControllerUser == null)
          {
            TryGetUserObjectFromUserName("QueueController", out QueueControllerUser, true);
          }
          if (QueueControllerUser != null)
          {
            List<FileListEntry> FileListDeleteHelpFiles = new List<FileListEntry>();
            // Lists the controller user's own entries matching "{%}", and only those with the
            // exact help-file description are acted on.
            foreach (FileListEntry QueueControllerFile in FilesFacade.GetFileList("{%}", FileScope.MY_FILE, QueueControllerUser.UserID, true))
            {
              if (QueueControllerFile.Description == "Replication help file")
              {
                // The entry name is parsed straight into a Guid, so a name that is not a valid
                // Guid throws. That ends this pass through the outer catch.
                if(DownloadIpPbxFile(new Guid(QueueControllerFile.Name))== RESULT.OK)
                {
                  // A help entry is only removed once its file has been downloaded with OK. Failed
                  // or missing downloads leave the entry, so the next pass retries it.
                  FileListDeleteHelpFiles.Add(QueueControllerFile);
                }              
              }
            }
            // Deletions are collected during the walk and made after it, so the remote list is not
            // changed while it is being walked.
            foreach (FileListEntry QueueControllerFile in FileListDeleteHelpFiles)
            {
              FilesFacade.DeleteIpPbxFile(QueueControllerFile.FileID);
            }
          }

          // The full pull runs only until it completes once. If it throws, InitialDownload stays
          // false and the pull repeats on the next pass.
          if(QueueControllerUser != null && InitialDownload == false)
          {
            foreach (FileListEntry File in FilesFacade.GetAllFiles())
            {
              // Only entries whose description starts with "MD5:" are pulled, which is the format
              // UploadLocalFile writes. Help entries and other remote files are skipped.
              if (File.Description.StartsWith("MD5:"))
              {
                DownloadIpPbxFile(File);
              }
            }
            InitialDownload = true;
          }          
        }
        catch (ThreadAbortException)
        {
          Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:Exit thread");
          break;
        }
        catch (Exception Ex)
        {
          Tracing.Controller.TryLogException("QueueController::CDSCache:Replication", Ex);
        }

        Thread.Sleep(10000);
      }
      Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:Replication");
    }

    /// <summary>
    /// Looks up a file ID with a linear scan of all remote files, then hands the entry to the other
    /// overload. NotFound means no entry has that ID.
    /// </summary>
    private static RESULT DownloadIpPbxFile(Guid IpPbxFileID)
    {
      try
      {        
        FileListEntry File = null;
        foreach (FileListEntry File2 in FilesFacade.GetAllFiles())
        {
          if (File2.FileID == IpPbxFileID)
          {
            File = File2;
            break;
          }
        }
        return (File == null) ? RESULT.NotFound : DownloadIpPbxFile(File);
      }
      catch (IOException)
      {
        Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:File in use, retrying...");
        return RESULT.NotOK;
      }
      catch (Exception Ex)
      {
        Tracing.Controller.TryLogException("QueueController::CDSCache:Replication", Ex);
      }
      return RESULT.NotOK;
    }

    /// <summary>
    /// Writes one remote file into its local folder when the local copy is missing or older.
    /// NotFound covers an unknown category or a name that resolves outside its folder. OK means
    /// downloaded or not needed, and NotOK covers any failure.
    /// </summary>
    private static RESULT DownloadIpPbxFile(FileListEntry IpPbxFile)
    {
      try
      {
        string LocalFile;
        string LocalFolder;
        string FileDescription = string.Empty;
        string FileTypeName;
        bool IsDownloadNeeded = false;

        // Maps a remote category back to the same folder that UploadLocalFile maps to it, which
        // gives each category a fixed folder.
        switch (IpPbxFile.Category)
        {
          case "CallRoutingScripts":
            FileTypeName = "call routing";
            LocalFolder = Path.Combine(Application.StartupPath, @"Scripts");
            LocalFile = Path.Combine(Application.StartupPath, @"Scripts\" + IpPbxFile.Name);
            break;
          case "Announcements":
            FileTypeName = "announcement";
            LocalFolder = Path.Combine(Application.StartupPath, @"Scripts\Soundfiles");
            LocalFile = Path.Combine(Application.StartupPath, @"Scripts\Soundfiles\" + IpPbxFile.Name);
            break;
          case "Skins":
            FileTypeName = "skin";
            LocalFolder = Path.Combine(Application.StartupPath, @"Skins");
            LocalFile = Path.Combine(Application.StartupPath, @"Skins\" + IpPbxFile.Name);
            break;
          case "QueueGlobalConfigFiles":
            FileTypeName = "global config";
            LocalFolder = Path.Combine(Application.StartupPath, @"Config\Global");
            LocalFile = Path.Combine(Application.StartupPath, @"Config\Global\" + IpPbxFile.Name);
            break;
          case "QueueUserConfigFiles":
            FileTypeName = "user config";
            LocalFolder = Path.Combine(Application.StartupPath, @"Config\Users");
            LocalFile = Path.Combine(Application.StartupPath, @"Config\Users\" + IpPbxFile.Name);
            break;
          case "QueueConfigFiles":
            FileTypeName = "queue config";
            LocalFolder = Path.Combine(Application.StartupPath, @"Config\Queues");
            LocalFile = Path.Combine(Application.StartupPath, @"Config\Queues\" + IpPbxFile.Name);
            break;
          case "QueueHtmlFiles":
            FileTypeName = "html";
            LocalFolder = Path.Combine(Application.StartupPath, @"Html\Custom");
            LocalFile = Path.Combine(Application.StartupPath, @"Html\Custom\" + IpPbxFile.Name);
            break;
          default:
            return RESULT.NotFound;
        }

        // The remote name is joined onto the folder path, so a name like "..\\x.ini" would point
        // at the parent folder. Such names are rejected instead of written.
        if (!IsInsideFolder(LocalFile, LocalFolder))
        {
          Tracing.Controller.LogString(Level.Message, String.Format("QueueController::CDSCache:Replication:Invalid {0} file name", FileTypeName), IpPbxFile.Name);
          return RESULT.NotFound;
        }

        if (File.Exists(LocalFile))
        {
          try
          {
            // Calculate the file hash for the local file
            FileStream fs = System.IO.File.OpenRead(LocalFile);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] md5hash = md5.ComputeHash(fs);
            FileDescription = "MD5:" + BitConverter.ToString(md5hash);
            fs.Close();
          }
          catch (Exception) { };

          DateTime LocalLastWriteFileTime = File.GetLastWriteTimeUtc(LocalFile);
          DateTime LocalCreationFileTime = File.GetCreationTimeUtc(LocalFile);

          if (FileDescription != string.Empty)
          {
            if (IpPbxFile.Description != FileDescription)
            {
              // A download needs different hashes, plus a remote modification time later than
              // either the local write time or the local creation time. For example, remote 10:05
              // with local write 10:07 and creation 09:00 still downloads, because 10:05 is later
              // than 09:00.
              if (IpPbxFile.LastModificationUTC.DateTime > LocalLastWriteFileTime || IpPbxFile.LastModificationUTC.DateTime > LocalCreationFileTime)
              {
                IsDownloadNeeded = true;
              }
            }
          }
        }
        else
        {
          // A missing local file is always downloaded, with no hash or time check.
          IsDownloadNeeded = true;
        }

        // Download remote file
        if (IsDownloadNeeded)
        {
          Tracing.Controller.LogString(Level.Message, String.Format("QueueController::CDSCache:Replication:Downloading {0} file", FileTypeName), IpPbxFile.Name);
          try
          {
            // Locks are keyed by the full local path here, creating the lock on first use. The
            // lock is held only for the overwrite.
            if (!Globals.LockFiles.ContainsKey(LocalFile))
            {
              Globals.LockFiles[LocalFile] = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
            }
            Globals.LockFiles[LocalFile].EnterWriteLock();
            
            // WriteAllBytes replaces the whole local file with the remote buffer in one call.
            File.WriteAllBytes(LocalFile, FilesFacade.GetIpPbxFileBuffer(IpPbxFile, true));
          }
          finally
          {
            // Released in finally, so a failed fetch or write still frees the lock.
            Globals.LockFiles[LocalFile].TryExitWriteLock();
          }
          Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:Download completed");
        }
        else
        {
          Tracing.Controller.LogString(Level.Message, String.Format("QueueController::CDSCache:Replication:No download needed for {0} file", FileTypeName), LocalFile);
        }
        return RESULT.OK;
      }
      catch (IOException)
      {
        Tracing.Controller.LogMessage("QueueController::CDSCache:Replication:File in use, retrying...");
        return RESULT.NotOK;
      }
      catch (Exception Ex)
      {
        Tracing.Controller.TryLogException("QueueController::CDSCache:Replication", Ex);
      }
      return RESULT.NotOK;
    }

    /// <summary>
    /// Checks that a path, once fully resolved, lies under the given folder, with no regard to
    /// letter case.
    /// </summary>
    private static bool IsInsideFolder(string LocalFile, string Folder)
    {
      // Adding exactly one trailing separator stops a sibling folder with the same prefix from
      // matching. For example, C:\App\ScriptsOld\a.vbs does not start with C:\App\Scripts\.
      string FullFolder = Path.GetFullPath(Folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      return Path.GetFullPath(LocalFile).StartsWith(FullFolder, StringComparison.OrdinalIgnoreCase);
    }
    #endregion
  }
}
