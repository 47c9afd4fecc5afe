/*
 * Names four management tasks; EnablePowerDialMode is the default value of zero.
 */
namespace PriviTro {
    public enum ManagementTasks {
        EnablePowerDialMode,
        RestorePowerDialMode,
        EnableRunAsActivator,
        CleanupLineManagerProcesses
    }
}
