/*
 * Names three logging choices: none, plain text or SQL.
 */
namespace PriviTro {
    public enum LogType {
        None,
        Text,
        SQL
    }
}
