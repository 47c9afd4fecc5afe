/*
 * Four ways to change a statistic: increment, recalculate, set or update.
 */
namespace PriviTro {
    public enum StatisticAction {
        Increment,
        Recalculate,
        Set,
        Update
    }
}
