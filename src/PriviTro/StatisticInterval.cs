/*
 * Statistic intervals with explicit values: Day is 1 and Month is 24.
 */
namespace PriviTro {
    public enum StatisticInterval {
        Day = 1,
        Month = 24
    }
}
