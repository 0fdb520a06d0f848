// Stand-in for the view-session library that manages the till's windows: it only writes a line
// for each call to Serilog's Log.
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
            Log.Information("View session opened.");
        }

        public static void Shutdown()
        {
            Log.Information("View session shut.");
        }
    }
}
