/*
 * Monitoring modes, from None (0) through ListenOnly and OneWay to TwoWay (3).
 */
namespace PriviTro {
    public enum MonitoringType {
        None,
        ListenOnly,
        OneWay,
        TwoWay
    }
}
