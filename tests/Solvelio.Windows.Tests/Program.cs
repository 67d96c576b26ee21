using System.Threading.Tasks;
using Xunit;

// The controls share static state (the visual style, the LED background) and one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solvelio.Windows.Tests
{
    internal static class Program
    {
        public static int Main(string[] args)
        {
            // The runner starts a Task.Delay on a pool thread as it returns. Mono 6.8 aborts when
            // that first timer's scheduler is set up while the runtime shuts down, so one is set
            // up here first.
            Task.Delay(1).Wait();
            return Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
        }
    }
}
