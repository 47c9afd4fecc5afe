// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the administration facade with the product and licence records that the PBX hands
// out, the users' admin view and the signal relations between users.
using System;
using System.Collections.Generic;
using System.Linq;
using SWConfigDataClientLib.Collection;
using SWConfigDataClientLib.Proxies.ComplexDataTypes;

namespace SWConfigDataClientLib.Proxies.Admin
{
    public class SCl6LicenseCustomer
    {
        public string CompanyName;
        public string DealerCompanyName;
        public string DealerContactName;
        public string DealerEmailAddress;
        public string ResellerPhone;
    }

    public class SCl4LicenseInfo
    {
        public string FriendlyName;
        public int LicenseCount;
        public string SerialNumber;
    }

    public class SCl4LicenseInfoList : List<SCl4LicenseInfo>
    {
    }

    public class SCl9TotalLicenseSummary
    {
        /// <summary>1 when the ECR licences are installed.</summary>
        public int m_bECRLicensesInstalled;
    }

    public class SClProductInfo
    {
        public string m_sProdName;
        public string m_sProdVersion;
    }

    public enum SignalType { In, Out }

    /// <summary>A user whose calls are signalled to another user.</summary>
    public class SignalRelationEntry
    {
        public int UserId { get; set; }
        public int SignalToUserId { get; set; }
        public SignalType Type { get; set; }
    }

    public class UserDbException : Exception
    {
        public enum Err { AlreadyExist, NotFound }

        public UserDbException(Err ErrorCode, string Message) : base(Message)
        {
            this.ErrorCode = ErrorCode;
        }

        public Err ErrorCode { get; }
    }

    /// <summary>What the PBX knows of a user's devices; the stand-in PBX has no devices.</summary>
    public class UserDeviceSmallMap
    {
    }

    public class UserAdminView1Entry
    {
        public string UserID { get; set; }
        public string Name { get; set; }
        public bool Locked { get; set; }
        public bool ConferenceUser { get; set; }
        public SDateTime LoginTimeLocal { get; set; }
    }

    public class UserAdminView1PrimaryCollection : EntryCollection<UserAdminView1Entry>
    {
    }

    public class AdminFacade : IDisposable
    {
        private readonly PbxHost Host;

        internal AdminFacade(PbxHost Host)
        {
            this.Host = Host;
        }

        public SClProductInfo GetProductInfo(out int Error)
        {
            Error = 0;
            return new SClProductInfo { m_sProdName = Host.Data.ProductName, m_sProdVersion = Host.Data.ProductVersion };
        }

        public string GetServerSerialNumber(out uint ServerError, out int Error)
        {
            ServerError = 0;
            Error = 0;
            return Host.Data.SerialNumber;
        }

        public SCl6LicenseCustomer GetCustomerInformation(out int Error)
        {
            Error = 0;
            return PbxHost.Copy<SCl6LicenseCustomer>(Host.Data.Customer);
        }

        public SCl4LicenseInfoList GetLicenseInfoList(out int Error)
        {
            Error = 0;
            return PbxHost.Copy<SCl4LicenseInfoList>(Host.Data.Licenses);
        }

        public SCl9TotalLicenseSummary GetTotalLicenseSummary(out int Error)
        {
            Error = 0;
            return PbxHost.Copy<SCl9TotalLicenseSummary>(Host.Data.LicenseSummary);
        }

        public UserAdminView1PrimaryCollection GetUserAdminView1(bool WithDevices, out UserDeviceSmallMap Devices)
        {
            Devices = new UserDeviceSmallMap();
            var View = new UserAdminView1PrimaryCollection();
            lock (Host.Data)
                View.AddRange(Host.Data.Users.OrderBy(u => u.Name, StringComparer.OrdinalIgnoreCase).Select(u => new UserAdminView1Entry
                {
                    UserID = u.UserID.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Name = u.Name,
                    Locked = u.Locked,
                    ConferenceUser = u.ConferenceUser,
                    LoginTimeLocal = u.LoginTimeLocal
                }));
            return View;
        }

        /// <summary>Adds the relation; throws UserDbException (AlreadyExist) if the PBX has it.</summary>
        public void AddSignalRelation(SignalRelationEntry Relation)
        {
            lock (Host.Data)
            {
                if (Host.Data.SignalRelations.Any(r => r.UserId == Relation.UserId && r.SignalToUserId == Relation.SignalToUserId && r.Type == Relation.Type))
                    throw new UserDbException(UserDbException.Err.AlreadyExist, "The signal relation exists already");
                Host.Data.SignalRelations.Add(PbxHost.Copy<SignalRelationEntry>(Relation));
            }
        }

        /// <summary>
        /// Ends a call the PBX is handling; Result 0 when it did. The configuration service of the
        /// stand-in PBX handles no calls, so every ID is unknown to it (Result 1).
        /// </summary>
        public void CancelCall(uint CallID, out int Result)
        {
            Result = 1;
        }

        public void Dispose() { }
    }
}
