/*
 * Quick-fix levels QF1 to QF15 take values 1 to 15, and None is 0.
 */
namespace PriviTro {
    public enum QuickFixVersion {
        None,
        QF1,
        QF2,
        QF3,
        QF4,
        QF5,
        QF6,
        QF7,
        QF8,
        QF9,
        QF10,
        QF11,
        QF12,
        QF13,
        QF14,
        QF15
    }
}
