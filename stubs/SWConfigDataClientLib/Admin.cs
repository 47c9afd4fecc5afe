// Stand-in for the PBX configuration client (SWConfigDataClientLib) of the PBX host, which these
// machines lack: the licence records that the PBX hands out.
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

    public class SCl4LicenseInfoList
    {
    }

    public class SCl9TotalLicenseSummary
    {
        public bool m_bECRLicensesInstalled;
    }
}
