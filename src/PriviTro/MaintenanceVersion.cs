/*
 * Maintenance levels: None is zero, and R2 to R5 take values 1 to 4.
 */
namespace PriviTro {
    public enum MaintenanceVersion {
        None,
        R2,
        R3,
        R4,
        R5
    }
}
