/*
 * Holds one call target as a name and number, plus how its state is checked, and turns raw input
 * into resolved values. Callers fill UnresolvedName, UnresolvedNumber and possibly
 * StateCheckingMode, then call Resolve. Resolve writes Name, Number, NumberType and sometimes
 * RemoteServer, and for a DestinationEntry it also widens the timeouts of its destination.
 * Equality and hashing use only the resolved fields.
 */
using System;
using System.Linq;
using Extensions;
using SharedExtensions;

namespace PriviTro
{
    class BaseEntry : IEquatable<BaseEntry>
    {
        public int DestinationIndex;
        public int DestinationIndexGlobal;
        public int DestinationSetIndex;
        /// <summary>
        /// Name, Number, NumberType and StateCheckingMode are written by Resolve; the Unresolved
        /// fields are its inputs and are left unchanged.
        /// </summary>
        public string Name = string.Empty;
        public string Number = string.Empty;
        public NumberTypes NumberType = NumberTypes.Unknown;
        public StateCheckingModes StateCheckingMode = StateCheckingModes.Unknown;
        /// <summary>
        /// Set by Resolve only for the Remote1 to Remote19 modes, and part of equality, so
        /// resolving can change whether two entries are equal.
        /// </summary>
        public RemoteServer RemoteServer;
        public string UnresolvedName = string.Empty;
        public string UnresolvedNumber = string.Empty;

        #region Constructors

        // default constructor
        public BaseEntry()
        { }

        // copy constructor
        public BaseEntry(BaseEntry baseEntry)
        {
            DestinationIndex = baseEntry.DestinationIndex;
            DestinationIndexGlobal = baseEntry.DestinationIndexGlobal;
            DestinationSetIndex = baseEntry.DestinationSetIndex;
            Name = baseEntry.Name;
            Number = baseEntry.Number;
            NumberType = baseEntry.NumberType;
            StateCheckingMode = baseEntry.StateCheckingMode;
            RemoteServer = baseEntry.RemoteServer;
            UnresolvedName = baseEntry.UnresolvedName;
            UnresolvedNumber = baseEntry.UnresolvedNumber;
        }

        #endregion

        public override string ToString()
        {
            return string.Format("UnresolvedNumber: {0}, Name: {1}, Number: {2}, NumberType: {3}, StateChecking: {4} DestinationSetIndex: {5}, DestinationIndex: {6}({7})",
                UnresolvedNumber, Name, Number, NumberType, StateCheckingMode, DestinationSetIndex, DestinationIndex, DestinationIndexGlobal);
        }

        #region Equals

        /// <summary>
        /// Compares only Name, Number, NumberType and RemoteServer; indexes, StateCheckingMode and
        /// the unresolved inputs are ignored.
        /// </summary>
        public bool Equals(BaseEntry other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.Name, Name)
                   && Equals(other.Number, Number)
                   && Equals(other.NumberType, NumberType)
                   && Equals(other.RemoteServer, RemoteServer);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Only an object whose runtime type is exactly BaseEntry gets past here, so any
            // subclass instance passed as object is never equal.
            if (obj.GetType() != typeof(BaseEntry)) return false;
            return Equals((BaseEntry)obj);
        }

        #endregion

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same four fields as Equals inside unchecked, so overflow wraps; a
                // null RemoteServer counts as 0.
                var result = Name.GetHashCode();
                result = result * 397 ^ Number.GetHashCode();
                result = result * 397 ^ NumberType.GetHashCode();
                result = result * 397 ^ (RemoteServer != null ? RemoteServer.GetHashCode() : 0);
                return result;
            }

        }

        public static bool operator ==(BaseEntry left, BaseEntry right)
        {
            // Static object.Equals gives true for two nulls and false for one, and otherwise calls
            // the object overload, so its exact-type check applies here.
            return Equals(left, right);
        }

        public static bool operator !=(BaseEntry left, BaseEntry right)
        {
            return !Equals(left, right);
        }

        public void Resolve()
        {
            // The mode is read first and yields a first Number; GetNumberType then takes it with
            // UnresolvedName and may replace both Number and Name. RemoteServer passed in is the
            // value from before this call's remote lookup.
            StateCheckingMode = NumberInfo.GetStateCheckingMode(UnresolvedNumber, out Number, StateCheckingMode);
            NumberType = NumberInfo.GetNumberType(UnresolvedName, Number, out Name, out Number, StateCheckingMode, RemoteServer);
            // Forcing Always also sends external numbers into the timeout branch below.
            if (NumberType == NumberTypes.External) StateCheckingMode = StateCheckingModes.Always;

            if (StateCheckingMode.IsOneOf(StateCheckingModes.Always, StateCheckingModes.AlwaysButExitOnLoggedOff) && this is DestinationEntry)
            {
                // The flag keeps the 1.5 factor from compounding when Resolve runs again for the
                // same destination; 25 becomes 37 after truncation.
                if ((((DestinationEntry)this).Destination != null) && (!((DestinationEntry)this).Destination.DeliveryTimeoutRecalculated))
                {
                    ((DestinationEntry)this).Destination.DeliveryTimeout = (int)Math.Truncate(((DestinationEntry)this).Destination.DeliveryTimeout * 1.5);
                    ((DestinationEntry)this).Destination.DeliveryTimeoutRecalculated = true;
                }

                // Raises, never lowers, the dead-call timeout to at least delivery timeout plus
                // 10: 37 gives 47 unless the current value is higher.
                if ((((DestinationEntry)this).Destination != null) && (((DestinationEntry)this).Destination.DestinationSet.DestinationSets != null))
                    ((DestinationEntry)this).Destination.DestinationSet.DestinationSets.DeadCallTriggerTimeout =
                        Math.Max(((DestinationEntry)this).Destination.DestinationSet.DestinationSets.DeadCallTriggerTimeout, ((DestinationEntry)this).Destination.DeliveryTimeout + 10);
            }


            // if user device runs Velvodex+Phone incrase DeliveryTimeout while cold call
            else if (NumberType.IsOneOf(NumberTypes.User) && this is DestinationEntry && UserInfo.GetUserDevices(Name, true).Any(Device => Device.iDeviceType.IsOneOf(16, 17, 28)))
            {
                // Adds 10 with a floor of 20: 5 becomes 20, 15 becomes 25.
                if ((((DestinationEntry)this).Destination != null) && (!((DestinationEntry)this).Destination.DeliveryTimeoutRecalculated))
                {
                    ((DestinationEntry)this).Destination.DeliveryTimeout = Math.Max(20, ((DestinationEntry)this).Destination.DeliveryTimeout + 10);
                    ((DestinationEntry)this).Destination.DeliveryTimeoutRecalculated = true;
                }

                if ((((DestinationEntry)this).Destination != null) && (((DestinationEntry)this).Destination.DestinationSet.DestinationSets != null))
                    ((DestinationEntry)this).Destination.DestinationSet.DestinationSets.DeadCallTriggerTimeout =
                        Math.Max(((DestinationEntry)this).Destination.DestinationSet.DestinationSets.DeadCallTriggerTimeout, ((DestinationEntry)this).Destination.DeliveryTimeout + 10);
            }

            ///////////////////////////////////////////
            // resolve server to perform remote call //
            ///////////////////////////////////////////
            if (StateCheckingMode.IsBetween(StateCheckingModes.Remote1, StateCheckingModes.Remote19, true))
            {
                // The Remote range is inclusive. An OperationEntry reaches the server list through
                // the DestinationEntry of its Operations; other types keep their RemoteServer.
                var DestinationEntry = this as DestinationEntry;
                var OperationEntry = this as OperationEntry;
                if (DestinationEntry != null)
                {
                    RemoteServer = RemoteInfo.GetRemoteServer(DestinationEntry.Destination.DestinationSet.DestinationSets.RemoteServers, StateCheckingMode);
                }
                else if (OperationEntry != null)
                {
                    RemoteServer = RemoteInfo.GetRemoteServer(OperationEntry.Operations.DestinationEntry.Destination.DestinationSet.DestinationSets.RemoteServers, StateCheckingMode);
                }
            }
        }
    }
}
