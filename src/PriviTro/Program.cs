using System;
using System.Collections.Generic;
using Mono.Unix;
using Mono.Unix.Native;

namespace PriviTro
{
    /// <summary>
    /// Runs the service in a console: starts its parts in order, waits for Ctrl+C or SIGTERM,
    /// then disposes them in reverse order.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var stops = new Stack<Action>();

            Console.WriteLine("PriviTro is running. Press Ctrl+C to stop.");
            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });

            Console.WriteLine("PriviTro is stopping.");
            while (stops.Count > 0)
                stops.Pop()();
            Console.WriteLine("PriviTro stopped.");
            return 0;
        }
    }
}
