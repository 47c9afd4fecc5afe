/*
 * Marks a statistic as belonging to a queue or an agent, or to neither with None.
 */
namespace PriviTro {
    public enum StatisticType {
        None,
        Queue,
        Agent
    }
}
