/*
 * Keeps a process-wide registry of call queues in a dictionary keyed by queue ID without regard to
 * case, and guards it with one reader-writer lock that allows recursion. Every public method
 * follows the same pattern: an optional license check, trace entry, a lock, lookup of the
 * QueueInfo, delegation to it, and trace exit in a finally block. Only CreateQueue and DeleteQueue
 * change the dictionary; they hold an upgradeable read lock and briefly take the write lock, while
 * every other method works under a plain read lock. A queue's Open/Closed state is also kept in a
 * per-queue ini file through the Win32 profile-string functions. GetQueues and GetCalls flatten
 * the registry into a DataTable and return its rows sorted. Exceptions are logged and swallowed,
 * so callers only see the RESULT value.
 */
using System;
using System.Collections.Generic;             //Dictionary
using System.Data;                            //DataTable
using System.IO;                              //Path
using System.Runtime.InteropServices;         //DllImport
using System.Text;                            //StringBuilder
using System.Threading;                       //ReaderWriterLockSlim
using System.Windows.Forms;                   //SortOrder

using Gurock.SmartInspect;                    //Level

using IpPbxSrvRCW;
using Trace;
using PlugInInterface.Enums;

namespace PriviTro
{
    //-------------------------------------------Queues-------------------------------------------

    public static class Queues
    {
        //---------------------members---------------------

        //queues are stored in a Dictionary, the queue name is the key and the queue information the value
        private static readonly Dictionary<string, QueueInfo> QueuesCollection = new Dictionary<string, QueueInfo>(System.StringComparer.OrdinalIgnoreCase);

        //if another thread wants to perform actions, it has to lock the dictionary list
        private static readonly ReaderWriterLockSlim LockQueues = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        //read/write / delete from ini file for queues
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFilename);

        /// <summary>
        /// Copies the value of a key into the buffer, or lpDefault when the file or key is absent,
        /// cut to nSize characters; only CreateQueue reads State this way, while CreateQueue,
        /// OpenQueue and CloseQueue write it through WritePrivateProfileString above.
        /// </summary>
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnString, int nSize, string lpFilename);

        //--------------------------------------Create a queue in the dictionary-------------------------------------

        public static RESULT CreateQueue(string QueueID, string QueueName, int QueueSize)
        {
            // An empty Query overrides nothing, and Callback is false, so this overload can never
            // create a system queue even for a negative numeric ID.
            Dictionary<string, string> Query = new Dictionary<string, string>();

            return Queues.CreateQueue(QueueID, QueueName, QueueSize, false, ref Query);
        }

        /// <summary>
        /// Query entries take precedence over the QueueID and QueueName arguments, so callers can
        /// redirect the request through the query dictionary.
        /// </summary>
        public static RESULT CreateQueue(string QueueID, string QueueName, int QueueSize, bool Callback, ref Dictionary<string, string> Query)
        {
            // The license gate runs before any tracing or locking, so a rejected call leaves no
            // trace entry and holds no lock.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:CreateQueue");

            // Example: QueueID "7" with Query["QueueID"] = "-2" works on queue "-2" from here on,
            // including the logging and the performance counter instance name.
            if(Query.ContainsKey("QueueID"))
                QueueID = Query["QueueID"];

            if(Query.ContainsKey("QueueName"))
                QueueName = Query["QueueName"];

            Tracing.Controller.LogMessage("QueueController::Queues:CreateQueue:QueueID:{0} QueueName:{1} QueueSize:{2} Callback:{3}", QueueID, QueueName, QueueSize, Callback);

            RESULT Result = RESULT.NotOK;

            // Any exception inside is logged by the catch below, and Result keeps whatever value
            // it last had, NotOK if no branch was reached.
            try
            {
                // Only one thread can hold the upgradeable lock at a time, and DeleteQueue takes
                // it as well, so the lookup below and the later Add or Remove cannot interleave
                // with another create or delete; plain readers still run alongside.
                Queues.LockQueues.EnterUpgradeableReadLock();

                QueueInfo Queue;

                int Value;
                // The parsed value only decides the system-queue branch; "-3" parses to -3 and
                // qualifies, while "abc" or "5" do not.
                bool IsNumeric = Int32.TryParse(QueueID, out Value);

                //queue already exists in the dictionary, set attributes

                if(Queues.TryGetQueue(QueueID, out Queue)==true && QueueName.Trim()!=string.Empty)
                {
                    // An existing queue with a non-blank name is updated in place; the name is
                    // also stored as the "Name" property, which OpenQueue and CloseQueue use to
                    // find the ini file. A null QueueName fails at Trim above and ends in the
                    // catch with NotOK.
                    Tracing.Controller.LogVerbose("QueueController::Queues:CreateQueue:Queue found, changing values");

                    Queue.SetQueueAttributes(QueueName, QueueSize);
                    Queue.SetQueueProperty("Name", QueueName);

                    Result = RESULT.AlreadyExists;
                }

                else
                {
                    // Reached when the queue is missing or the name is blank; a blank name such as
                    // "  " is rejected even when the queue already exists.
                    if(QueueName.Trim()==string.Empty)
                    {
                        Tracing.Controller.LogMessage("QueueController::Queues:CreateQueue:Queue name is empty");

                        Result = RESULT.NotAllowed;
                    }
                    else
                    {
                        //if the queue is created autmatically by the callback controller, use system queue ids 
                        if(Callback==true && IsNumeric==true && Value<0)
                        {
                            // System queues bypass the license count, get no ini file, and always
                            // start in the Open state.
                            Tracing.Controller.LogVerbose("QueueController::Queues:CreateQueue:Queue not found, creating system queue");

                            QueueInfo System = new QueueInfo(QueueID, QueueName, QueueSize);

                            System.SetQueueProperty("IsSystem", true);
                            System.SetQueueProperty("State", "Open");

                            try
                            {
                                // The write lock is taken while the upgradeable lock is held; Add
                                // cannot meet a duplicate key here because the lookup above failed
                                // under the same upgradeable lock.
                                Queues.LockQueues.EnterWriteLock();

                                Queues.QueuesCollection.Add(QueueID, System);
                            }
                            finally
                            {
                                Queues.LockQueues.TryExitWriteLock();
                            }

                            Result = RESULT.Created;
                        }
                        //otherwise limit new queues only by license
                        else if(Queues.QueuesCollection.Count<LicenseInfo.BaseLicensedQueues || LicenseInfo.BaseLicensedQueues==0)
                        {
                            // The count includes system queues, and a license value of 0 means no
                            // limit. Example: limit 5 with 4 queues creates the fifth; with 5
                            // queues the request goes to the NotAllowed branch.
                            if(LicenseInfo.BaseLicensedQueues==0)
                                Tracing.Controller.LogVerbose("QueueController::Queues:CreateQueue:Queue not found, creating new queue (unlimited)");
                            else
                                Tracing.Controller.LogVerbose("QueueController::Queues:CreateQueue:Queue not found, creating new queue (max. {0})", LicenseInfo.BaseLicensedQueues);

                            // The queue is added before its State is set at the property lines
                            // below, so a reader entering after the write lock is released can
                            // briefly see it without a State property.
                            QueueInfo NewQueue = new QueueInfo(QueueID, QueueName, QueueSize);

                            try
                            {
                                Queues.LockQueues.EnterWriteLock();

                                Queues.QueuesCollection.Add(QueueID, NewQueue);
                            }
                            finally
                            {
                                Queues.LockQueues.TryExitWriteLock();
                            }

                            // The buffer capacity of 255 is passed as nSize, so a longer stored
                            // state is cut to fit.
                            StringBuilder State = new StringBuilder(255);

                            // GetQueueFile returns null when the name would place the file outside
                            // the queue config folder; the queue then starts Open with nothing
                            // persisted.
                            string QueueFile = Queues.GetQueueFile(QueueName);

                            if(QueueFile!=null)
                            {
                                // Reads the stored state with "Open" as default and writes it
                                // straight back, so the key exists in the file afterwards and a
                                // queue left Closed stays Closed when it is created again.
                                Queues.GetPrivateProfileString("Queue", "State", "Open", State, State.Capacity, QueueFile);
                                Queues.WritePrivateProfileString("Queue", "State", State.ToString(), QueueFile);
                            }
                            else
                                State.Append("Open");

                            // Regular queues are marked non-system so GetQueues can tell them from
                            // callback-created ones.
                            NewQueue.SetQueueProperty("IsSystem", false);
                            NewQueue.SetQueueProperty("State", State.ToString());

                            Result = RESULT.Created;
                        }
                        else
                        {
                            // Dumps the current dictionary and license mode to show why the limit
                            // was hit.
                            Tracing.Controller.LogMessage("QueueController::Queues:CreateQueue:Queue cannot be created, license does not allow creating new queues");
                            Tracing.Controller.LogDictionary(Level.Message, "QueueController::Queues:CreateQueue:Queues", Queues.QueuesCollection);
                            Tracing.Controller.LogString(Level.Message, "QueueController::Queues:CreateQueue:License", LicenseInfo.BaseMode.ToString());

                            Result = RESULT.NotAllowed;
                        }
                    }
                }

                // Runs after whichever branch was taken: the same counter object is switched to
                // the "_Total" instance to publish the queue count, then to the instance named by
                // QueueID to set it to 1, so the instance name must be set before each RawValue.
                if(Globals.PerfCounterQueuesCount!=null)
                {
                    Globals.PerfCounterQueuesCount.InstanceName = "_Total";
                    Globals.PerfCounterQueuesCount.RawValue = Queues.QueuesCollection.Count;

                    Globals.PerfCounterQueuesCount.InstanceName = QueueID;
                    Globals.PerfCounterQueuesCount.RawValue = 1;

                    Tracing.Controller.LogObject(Level.Message, "QueueController::Queues:CreateQueue:Set performance counter", Globals.PerfCounterQueuesCount);
                }

            }
            catch(Exception e)
            {
                // Exceptions are logged and not rethrown, so callers only see the RESULT.
                Tracing.Controller.TryLogException("QueueController::Queues:CreateQueue", e);
            }
            finally
            {
                // Releases the upgradeable lock on every path that got past the license check.
                LockQueues.TryExitUpgradeableReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:CreateQueue");
            }

            return Result;
        }

        //--------------------------------------Delete a queue from the dictionary-------------------------------------

        public static RESULT DeleteQueue(string QueueID)
        {
            // Same license gate as CreateQueue, checked before any tracing.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:DeleteQueue");

            Tracing.Controller.LogMessage("QueueController::Queues:DeleteQueue:QueueID:{0}", QueueID);

            RESULT Result = RESULT.NotOK;

            try
            {
                // Upgradeable then write lock, as in CreateQueue, so the existence check and the
                // removal are not split by another create or delete.
                Queues.LockQueues.EnterUpgradeableReadLock();

                if(Queues.ContainsQueue(QueueID))
                {
                    try
                    {
                        Queues.LockQueues.EnterWriteLock();

                        // Only the dictionary entry is removed; the ini file stays, so creating a
                        // queue with the same name later restores its stored state.
                        Queues.QueuesCollection.Remove(QueueID);
                    }
                    finally
                    {
                        Queues.LockQueues.TryExitWriteLock();
                    }

                    Result = RESULT.OK;
                }
                else
                    Tracing.Controller.LogMessage("QueueController::Queues:DeleteQueue:Queue not found");

                // Publishes the reduced total and sets this queue's own instance to 0.
                if(Globals.PerfCounterQueuesCount!=null)
                {
                    Globals.PerfCounterQueuesCount.InstanceName = "_Total";
                    Globals.PerfCounterQueuesCount.RawValue = Queues.QueuesCollection.Count;

                    Globals.PerfCounterQueuesCount.InstanceName = QueueID;
                    Globals.PerfCounterQueuesCount.RawValue = 0;
                }

                Tracing.Controller.LogObject(Level.Message, "QueueController::Queues:DeleteQueue:Set performance counter", Globals.PerfCounterQueuesCount);
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:DeleteQueue", e);
            }
            finally
            {
                LockQueues.TryExitUpgradeableReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:DeleteQueue");
            }

            return Result;
        }

        //--------------------------------------Open a queue in the dictionary-------------------------------------

        public static RESULT OpenQueue(string QueueID)
        {
            // Unlike most methods here, OpenQueue checks no license mode.
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:OpenQueue");

            Tracing.Controller.LogMessage("QueueController::Queues:OpenQueue:QueueID:{0}", QueueID);

            RESULT Result = RESULT.NotOK;

            try
            {
                // Only the QueueInfo is changed, not the dictionary, so a read lock is enough for
                // the lookup.
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                {
                    Tracing.Controller.LogVerbose("QueueController::Queues:OpenQueue:Queue found, changing values");

                    // The ini file is found by the queue's stored "Name" property, not by its ID;
                    // a missing name defaults to empty.
                    string QueueName = (string)Queue.GetQueueProperty("Name", String.Empty);

                    Queue.SetQueueProperty("State", "Open");

                    string QueueFile = Queues.GetQueueFile(QueueName);

                    // Persisting "Open" means a later CreateQueue for this name reads Open back
                    // from the file.
                    if(QueueFile!=null)
                        Queues.WritePrivateProfileString("Queue", "State", "Open", QueueFile);

                    Result = RESULT.OK;
                }
                else
                    Tracing.Controller.LogMessage("QueueController::Queues:OpenQueue:Queue not found");

            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:OpenQueue", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:OpenQueue");
            }

            return Result;
        }

        //--------------------------------------Close a queue in the dictionary-------------------------------------

        public static RESULT CloseQueue(string QueueID)
        {
            // Mirrors OpenQueue but stores "Closed"; it also checks no license mode.
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:CloseQueue");

            Tracing.Controller.LogMessage("QueueController::Queues:CloseQueue:QueueID{0}", QueueID);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                // The queue is checked by ContainsQueue and then fetched by TryGetQueue, both
                // under the same read lock.
                if(Queues.ContainsQueue(QueueID))
                {
                    Tracing.Controller.LogMessage("QueueController::Queues:CloseQueue:Queue found, changing values");

                    QueueInfo Queue;

                    if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    {
                        string QueueName = (string)Queue.GetQueueProperty("Name", String.Empty);

                        Queue.SetQueueProperty("State", "Closed");

                        string QueueFile = Queues.GetQueueFile(QueueName);

                        // The persisted "Closed" is what CreateQueue reads back when the queue is
                        // created again after a restart or delete.
                        if(QueueFile!=null)
                            Queues.WritePrivateProfileString("Queue", "State", "Closed", QueueFile);

                        Result = RESULT.OK;
                    }
                }
                else
                    Tracing.Controller.LogMessage("QueueController::Queues:CloseQueue:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:CloseQueue", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:CloseQueue");
            }

            return Result;
        }

        //--------------------------------------Add a call to a queue in the dictionary-------------------------------------

        public static RESULT AddCallToQueue(string QueueID, string CallID, string Priority)
        {
            // An empty query and Callback false mean the arguments are used exactly as given.
            Dictionary<string, string> Query = new Dictionary<string, string>();

            return Queues.AddCallToQueue(QueueID, CallID, Priority, false, ref Query);
        }

        public static RESULT AddCallToQueue(string QueueID, string CallID, string Priority, bool Callback, ref Dictionary<string, string> Query)
        {
            // Call operations need at least BaseFull; below it nothing is traced or locked.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:AddCallToQueue");

            // Query can override the target queue and the priority, and it is then passed by ref
            // on to QueueInfo.AddCallToQueue.
            if(Query.ContainsKey("QueueID"))
                QueueID = Query["QueueID"];

            if(Query.ContainsKey("Priority"))
                Priority = Query["Priority"];

            Tracing.Controller.LogMessage("QueueController::Queues:AddCallToQueue:QueueID:{0} CallID:{1} Priority:{2} Callback:{3}", QueueID, CallID, Priority, Callback);

            RESULT Result = RESULT.NotOK;

            try
            {
                // The dictionary is only read here; adding the call is done by the QueueInfo
                // itself.
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.AddCallToQueue(CallID, Priority, Callback, ref Query);
                else
                    Tracing.Controller.LogMessage("QueueController::Queues:AddCallToQueue:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:AddCallToQueue", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:AddCallToQueue");
            }

            return Result;
        }

        //--------------------------------------Remove a call from a queue in the dictionary-------------------------------------

        public static RESULT RemoveCallFromQueue(string QueueID, string CallID)
        {
            // Same license gate as AddCallToQueue; an unknown queue leaves Result at NotOK.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:RemoveCallFromQueue");

            Tracing.Controller.LogMessage("QueueController::Queues:RemoveCallFromQueue:QueueID:{0} CallID:{1}", QueueID, CallID);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.RemoveCallFromQueue(CallID);
                else
                    Tracing.Controller.LogMessage("QueueController::Queues:RemoveCallFromQueue:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:RemoveCallFromQueue", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:RemoveCallFromQueue");
            }

            return Result;
        }

        //--------------------------------------Pickup from queue with free destination

        public static RESULT PickupCallFromQueue(string QueueID, string Destination)
        {
            // This gate compares against BaseStatistics rather than BaseFull, unlike the other
            // call operations.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseStatistics)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:PickupCallFromQueue");

            Tracing.Controller.LogMessage("QueueController::Queues:PickupCallFromQueue:QueueID:{0} Destination:{1}", QueueID, Destination);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                // The QueueInfo chooses which waiting call goes to the given destination.
                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.PickupCallFromQueue(Destination);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:PickupCallFromQueue:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:PickupCallFromQueue", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:PickupCallFromQueue");
            }

            return Result;
        }

        //--------------------------------------Get attributes from a queue-------------------------------------

        public static RESULT GetQueueAttributes(string QueueID, ref string QueueName, ref int QueueSize, ref int ActQueueSize)
        {
            // The ref arguments keep their incoming values when the license check fails or the
            // queue is not found.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:GetQueueAttributes");

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                // The QueueInfo fills name, configured size and current size through the ref
                // arguments.
                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.GetQueueAttributes(ref QueueName, ref QueueSize, ref ActQueueSize);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:GetQueueAttributes:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:GetQueueAttributes", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                // Logged in finally, so the values shown are whatever the ref arguments hold,
                // found or not.
                Tracing.Controller.LogVerbose("QueueController::Queues:GetQueueAttributes:QueueName:{0} QueueSize:{1} ActQueueSize:{2}", QueueName, QueueSize, ActQueueSize);

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:GetQueueAttributes");
            }

            return Result;
        }

        //--------------------------------------Set attributes from a queue-------------------------------------

        public static RESULT SetQueueAttributes(string QueueID, string QueueName, int QueueSize)
        {
            // Changes size and name through the QueueInfo; the dictionary key, being the ID, is
            // unaffected.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:SetQueueAttributes");

            Tracing.Controller.LogVerbose("QueueController::Queues:SetQueueAttributes:QueueID:{0} QueueName:{1} QueueSize:{2}", QueueID, QueueName, QueueSize);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.SetQueueAttributes(QueueName, QueueSize);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:SetQueueAttributes:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:SetQueueAttributes", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:SetQueueAttributes");
            }

            return Result;
        }

        //--------------------------------------Get a call property from a item in a queue-------------------------------------

        public static object GetCallProperty(string QueueID, string CallID, string PropertyName, object DefaultValue)
        {
            // Below BaseFull this returns an empty string, not DefaultValue.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return string.Empty;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:GetCallProperty");

            Tracing.Controller.LogVerbose("QueueController::Queues:GetCallProperty:QueueID:{0} CallID:{1} PropertyName:{2} DefaultValue:{3}", QueueID, CallID, PropertyName, DefaultValue);

            // A null DefaultValue becomes an empty string for the not-found and exception paths,
            // but is passed unchanged to QueueInfo.GetCallProperty.
            Object Result = DefaultValue ?? String.Empty;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.GetCallProperty(CallID, PropertyName, DefaultValue);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:GetCallProperty:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:GetCallProperty", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LogVerbose("QueueController::Queues:GetCallProperty:Result:{0}", Result);

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:GetCallProperty");
            }

            return Result;
        }

        //--------------------------------------Set a call property from a item in a queue-------------------------------------

        public static RESULT SetCallProperty(string QueueID, string CallID, string PropertyName, object PropertyValue, ScriptingEngine ScriptingEngine = null)
        {
            // A ScriptingEngine is only needed for the state-change hook after the lock is
            // released.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:SetCallProperty");

            Tracing.Controller.LogVerbose("QueueController::Queues:SetCallProperty:QueueID:{0} CallID:{1} PropertyName:{2} PropertyValue:{3}", QueueID, CallID, PropertyName, PropertyValue);

            RESULT Result = RESULT.NotOK;

            try
            {
                // Read lock only: the call's properties live in the QueueInfo, not in the
                // dictionary.
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                {
                    //always change the timestamp if calls change their properties
                    Result = Queue.SetCallProperty(CallID, "TriggerTime", DateTime.Now);

                    // A property named with the CDR prefix, such as "CDRState", is also sent to
                    // CDRInfo; Result is overwritten by each call, so only the outcome of the
                    // final SetCallProperty is returned.
                    if(PropertyName.StartsWith("CDR"))
                        Result = CDRInfo.SetCDRProperty(CallID, PropertyName, PropertyValue);

                    // A null PropertyName fails at StartsWith above and is caught, leaving the
                    // property unset.
                    Result = Queue.SetCallProperty(CallID, PropertyName, PropertyValue);
                }
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:SetCallProperty:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:SetCallProperty", e);
            }
            finally
            {
                // The lock is released before the hook below, so other threads are not held up
                // during its wait of up to 25 seconds.
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:SetCallProperty");
            }

            try
            {
                // Stays 0 when the CustomDelivery parameter does not parse, which leaves the flag
                // test false.
                int iDelivery = 0;

                // The hook fires only for "CDRState", with an engine, when CustomDelivery parses
                // to an integer whose CustomDelivery.State bit is set; short-circuit order means
                // Parameters is read only when the engine is not null.
                if(PropertyName == "CDRState" && ScriptingEngine != null && int.TryParse(ScriptingEngine.Parameters["CustomDelivery"], out iDelivery) && (iDelivery & (int)CustomDelivery.State) == (int)CustomDelivery.State)
                {
                    ScriptingEngine.LogString("Changed state, calling changed state function");

                    // EventType must be set before the event is signalled so the script side sees
                    // which action is requested.
                    ScriptingEngine.EventType = HookSignaling.CustomAction2;
                    ScriptingEngine.EventInterruptOrFinished.Set();

                    //we have to wait until changed state function finished because we would block velvodex
                    if(!ScriptingEngine.EventProceed.WaitOne(25000, false))
                        ScriptingEngine.LogString(true, "Changed state mode, changed state function returned with timeout!!!", System.Drawing.Color.LightSteelBlue);
                    else
                        ScriptingEngine.LogString(true, "Changed state mode, change state function returned, state: " + PropertyValue, System.Drawing.Color.LightSteelBlue);

                    // Reset after the wait whether the script answered or timed out.
                    ScriptingEngine.EventType = HookSignaling.Unknown;
                }
            }
            catch(Exception e)
            {
                // Hook failures are logged only; Result from the property update is still
                // returned.
                Tracing.Controller.TryLogException("QueueController::Queues:SetCallProperty", e);
            }

            return Result;
        }

        //--------------------------------------Set a call property on all items in a queue-------------------------------------

        public static RESULT SetCallProperties(string QueueID, string PropertyName, object PropertyValue, ScriptingEngine ScriptingEngine = null)
        {
            // Applies one property to every call in the queue; unlike SetCallProperty it sets no
            // TriggerTime, forwards nothing to CDRInfo and runs no hook.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotAllowed;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:SetCallProperties");

            Tracing.Controller.LogVerbose("QueueController::Queues:SetCallProperties:QueueID:{0} PropertyName:{1} PropertyValue:{2}", QueueID, PropertyName, PropertyValue);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.SetCallProperties(PropertyName, PropertyValue);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:SetCallProperties:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:SetCallProperties", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:SetCallProperties");
            }

            return Result;
        }

        //--------------------------------------Get property from a queue-------------------------------------

        public static object GetQueueProperty(string QueueID, string PropertyName, object DefaultValue)
        {
            // Below BaseFull this returns an empty string instead of DefaultValue.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return string.Empty;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:GetQueueProperty");

            Tracing.Controller.LogVerbose("QueueController::Queues:GetQueueProperty:QueueID:{0} PropertyName:{1} DefaultValue:{2}", QueueID, PropertyName, DefaultValue);

            // Same null handling as GetCallProperty: null becomes an empty string only when the
            // queue is not found or an exception occurs.
            Object Result = DefaultValue ?? String.Empty;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.GetQueueProperty(PropertyName, DefaultValue);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:GetQueueProperty:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:GetQueueProperty", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LogVerbose("QueueController::Queues:GetQueueProperty:Result:{0}", Result);

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:GetQueueProperty");
            }

            return Result;
        }

        //--------------------------------------Set property to a queue-------------------------------------

        public static RESULT SetQueueProperty(string QueueID, string PropertyName, object PropertyValue)
        {
            // Below BaseFull this returns NotOK, whereas the other setters return NotAllowed.
            if((int)LicenseInfo.BaseMode < (int)BaseMode.BaseFull)
                return RESULT.NotOK;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:SetQueueProperty");

            Tracing.Controller.LogVerbose("QueueController::Queues:SetQueueProperty:QueueID:{0} PropertyName:{1} PropertyValue:{2}", QueueID, PropertyName, PropertyValue);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                // Queue-level properties such as "Name", "State" and "IsSystem" are stored on the
                // QueueInfo through this call.
                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.SetQueueProperty(PropertyName, PropertyValue);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:SetQueueCallProperty:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:SetQueueCallProperty", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:SetQueueProperty");
            }

            return Result;
        }

        //--------------------------------------Check the calls of all queues-------------------------------------

        public static void CheckCalls()
        {
            // Traced at Message level, unlike the Verbose level of the other methods.
            Tracing.Controller.EnterThread(Level.Message, "QueueController::Queues:CheckCalls");

            try
            {
                // The read lock keeps Create and Delete out while the dictionary is enumerated; an
                // exception from one queue's CheckCalls ends the loop, so later queues are skipped
                // for this pass.
                Queues.LockQueues.EnterReadLock();

                foreach(KeyValuePair<string, QueueInfo> pair in Queues.QueuesCollection)
                    ((QueueInfo)Queues.QueuesCollection[pair.Key]).CheckCalls();
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:CheckCalls", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Message, "QueueController::Queues:CheckCalls");
            }
        }

        //--------------------------------------Returns sorted rows of queues-------------------------------------

        public static DataRow[] GetQueues(SortOrder SortOrder)
        {
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:GetQueues");

            // The empty array is returned when an exception occurs or when SortOrder is None,
            // since only Ascending and Descending select rows.
            DataTable TheTable = new DataTable();
            DataRow[] TheRows = new DataRow[0];

            try
            {
                Queues.LockQueues.EnterReadLock();

                // Column names here are the keys callers read from the returned rows.
                TheTable.Columns.Add("QueueID", typeof(string));
                TheTable.Columns.Add("QueueName", typeof(string));
                TheTable.Columns.Add("QueueSize", typeof(int));
                TheTable.Columns.Add("ActQueueSize", typeof(int));
                TheTable.Columns.Add("QueueState", typeof(string));
                TheTable.Columns.Add("IsSystem", typeof(bool));

                foreach(KeyValuePair<string, QueueInfo> pair in Queues.QueuesCollection)
                {
                    DataRow TheRow = TheTable.NewRow();

                    int iQueueSize = 0;
                    int iActQueueSize = 0;
                    string QueueName = string.Empty;

                    // Uses the QueueInfo directly, since the read lock is already held.
                    pair.Value.GetQueueAttributes(ref QueueName, ref iQueueSize, ref iActQueueSize);

                    TheRow["QueueID"] = pair.Key;
                    TheRow["QueueName"] = QueueName;
                    TheRow["QueueSize"] = iQueueSize;
                    TheRow["ActQueueSize"] = iActQueueSize;
                    // A queue without a State property is shown as "Open", and one without
                    // IsSystem as false.
                    TheRow["QueueState"] = pair.Value.GetQueueProperty("State", "Open");
                    TheRow["IsSystem"] = (bool)pair.Value.GetQueueProperty("IsSystem", false);

                    TheTable.Rows.Add(TheRow);
                }

                // QueueID is a string column, so sorting is textual: "10" comes before "9".
                if(SortOrder == SortOrder.Ascending)
                    TheRows = TheTable.Select(string.Empty, "QueueID ASC");
                else if(SortOrder == SortOrder.Descending)
                    TheRows = TheTable.Select(string.Empty, "QueueID DESC");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:GetQueues", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                // The whole unsorted table is logged even when the returned array is empty.
                Tracing.Controller.LogDataTable(Level.Verbose, "QueueController::Queues:GetQueues:Queues (unsorted)", TheTable);

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:GetQueues");
            }

            return TheRows;
        }

        //--------------------------------------Returns sorted rows of calls-------------------------------------

        public static DataRow[] GetCalls(string QueueID, QueueCallType Type, SortOrder SortOrder)
        {
            // Forwards with GroupByNumber false.
            return GetCalls(QueueID, Type, SortOrder, false);
        }

        public static DataRow[] GetCalls(string QueueID, QueueCallType Type, SortOrder SortOrder, bool GroupByNumber)
        {
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:GetCalls");

            Tracing.Controller.LogVerbose("QueueController::Queues:GetCalls:QueueID:{0} Type:{1}", QueueID, Type);

            DataTable TheTable = new DataTable();
            DataRow[] TheRows = new DataRow[0];
            // Counts the calls listed for each matched queue; the counts are written into the
            // sorted rows at the end.
            Dictionary<string, int> CallsPerQueue = new Dictionary<string, int>();

            try
            {
                LockQueues.EnterReadLock();

                TheTable.Columns.Add("QueueID", typeof(string));
                TheTable.Columns.Add("CallsInQueue", typeof(int));
                TheTable.Columns.Add("CallID", typeof(string));
                TheTable.Columns.Add("CallPosition", typeof(int));
                TheTable.Columns.Add("CallStartTime", typeof(DateTime));

                foreach(KeyValuePair<string, QueueInfo> pair in Queues.QueuesCollection)
                {
                    // "All" selects every queue; otherwise the ID must match exactly by case,
                    // unlike the dictionary lookups in TryGetQueue.
                    if(QueueID == "All" || QueueID == pair.Key)
                    {
                        int CallPosition = 0;

                        CallsPerQueue[pair.Key] = 0;

                        // Type selects which kind of calls the QueueInfo lists.
                        string[] CallsIDs = pair.Value.GetCallsIDs(Type);

                        foreach(string CallID in CallsIDs)
                        {
                            DataRow CallRow = TheTable.NewRow();

                            CallRow["QueueID"] = pair.Key;
                            CallRow["CallID"] = CallID;
                            // Positions are 1-based and restart at 1 for each queue, in the order
                            // GetCallsIDs returns.
                            CallRow["CallPosition"] = ++CallPosition;
                            // A call without StartTime is stamped with the current time, which
                            // puts it last in ascending order.
                            CallRow["CallStartTime"] = pair.Value.GetCallProperty(CallID, "StartTime", DateTime.Now);

                            TheTable.Rows.Add(CallRow);
                            CallsPerQueue[pair.Key]++;
                        }
                    }
                }

                // Example for None with queue A holding two calls and queue B one: sorting by
                // position then queue gives A1, B1, A2, so queues are interleaved by position.
                if(SortOrder == SortOrder.Ascending)
                    TheRows = TheTable.Select(string.Empty, "CallStartTime ASC, CallPosition ASC");
                else if(SortOrder == SortOrder.Descending)
                    TheRows = TheTable.Select(string.Empty, "CallStartTime DESC, CallPosition ASC");
                else if(SortOrder==SortOrder.None)
                    TheRows = TheTable.Select(string.Empty, "CallPosition ASC, QueueID ASC");

                // Select returns the table's own rows, so these writes also reach TheTable; each
                // row of a queue with three calls gets 3.
                foreach(DataRow row in TheRows)
                    row["CallsInQueue"] = CallsPerQueue[row["QueueID"].ToString()];

            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:GetCalls", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LogDataTable(Level.Verbose, "QueueController::Queues:GetCalls:Calls (unsorted)", TheTable);

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:GetCalls");
            }

            return TheRows;
        }

        //--------------------------------------Move a call within a queue-------------------------------------

        public static RESULT MoveCall(string QueueID, string CallID, int Direction)
        {
            // No license check is made for moving calls.
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:MoveCall");

            Tracing.Controller.LogVerbose("QueueController::Queues:GetCallIDs:QueueID:{0} CallID:{1} Direction:{2}", QueueID, CallID, Direction);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                // The QueueInfo interprets Direction and reorders its calls.
                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.MoveCall(CallID, Direction);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:MoveCall:Queue not found");

            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:MoveCall", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:MoveCall");
            }

            return Result;
        }

        //--------------------------------------Pickup a call-------------------------------------

        public static RESULT PickupCall(string QueueID, string CallID, string Name, string Number)
        {
            // No license check is made for picking up calls.
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:PickupCall");

            Tracing.Controller.LogVerbose("QueueController::Queues:PickupCall:QueueID:{0} CallID:{1} Name:{2} Number:{3}", QueueID, CallID, Name, Number);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                // Name and Number are handed to the QueueInfo for the chosen call.
                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.PickupCall(CallID, Name, Number);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:PickupCall:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:PickupCall", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:PickupCall");
            }

            return Result;
        }

        //--------------------------------------Abort a call pickup-------------------------------------

        public static RESULT PickupAbort(string QueueID, string CallID)
        {
            // Forwards to QueueInfo.AbortPickup; no license check is made.
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Queues:AbortPickup");

            Tracing.Controller.LogVerbose("QueueController::Queues:AbortPickup:QueueID:{0} CallID:{1}", QueueID, CallID);

            RESULT Result = RESULT.NotOK;

            try
            {
                Queues.LockQueues.EnterReadLock();

                QueueInfo Queue;

                // An unknown queue leaves Result at NotOK.
                if(Queues.TryGetQueue(QueueID, out Queue)==true)
                    Result = Queue.AbortPickup(CallID);
                else
                    Tracing.Controller.LogVerbose("QueueController::Queues:AbortPickup:Queue not found");
            }
            catch(Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Queues:AbortPickup", e);
            }
            finally
            {
                LockQueues.TryExitReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Queues:AbortPickup");
            }

            return Result;
        }

        //-------------------------------------Helpers-------------------------------------------

        //check if the dictionary contains a specific key

        private static bool ContainsQueue(string QueueID)
        {
            // Callers must already hold LockQueues; matching ignores case because of the
            // dictionary's comparer.
            return Queues.QueuesCollection.ContainsKey((string)QueueID);
        }

        //check if the dictionary contains a specific key and returns the value

        private static bool TryGetQueue(string QueueID, out QueueInfo Queue)
        {
            // Same locking rule and case-insensitive matching as ContainsQueue.
            return Queues.QueuesCollection.TryGetValue(QueueID, out Queue);
        }

        //returns the settings file of a queue inside the queue config folder, or null if the name leads outside of it

        private static string GetQueueFile(string QueueName)
        {
            // The folder is resolved to a full path so it can be compared with the resolved file
            // path below.
            string Folder = Path.GetFullPath(Path.Combine(System.Windows.Forms.Application.StartupPath, "Config\\Queues"));
            // Example: "Sales" resolves to Config\Queues\Sales.ini under the startup folder, while
            // "..\\Other" resolves to Config\Other.ini and is rejected below.
            string FileName = Path.GetFullPath(Path.Combine(Folder, QueueName + ".ini"));

            // Appending a separator to the folder keeps a sibling folder such as "QueuesOld" from
            // passing the prefix test; subfolders inside Queues are accepted.
            if(!FileName.StartsWith(Folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                return null;

            return FileName;
        }
    }
}
