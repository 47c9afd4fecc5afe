using System;

namespace PriviTro
{
    /// <summary>
    /// A number whose name is to be resolved (or a resolved entry to remove).
    /// </summary>
    public class NumberResolutionEventArgs : EventArgs
    {
        public string Name;
        public string Number;
        public ResolveAction Action;
    }
}
