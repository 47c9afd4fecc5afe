/*
 * Adds an operator and a link to its Operations, which Resolve follows to find the remote server
 * list.
 */
namespace PriviTro
{
    class OperationEntry : BaseEntry
    {
        public Operations Operations;
        public string Operator;

        #region Constructors

        // default constructor
        public OperationEntry()
        { }

        // copy constructor
        public OperationEntry(OperationEntry destinationEntry)
            : base(destinationEntry)
        {
            Operations = destinationEntry.Operations;
            Operator = destinationEntry.Operator;
        }

        #endregion

        /// <summary>
        /// Shows only the operator and resolved values, leaving out the indexes and NumberType.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Operator: {0}, Name: {1}, Number: {2}, StateChecking: {3}", Operator, Name, Number, StateCheckingMode);
        }
    }
}
