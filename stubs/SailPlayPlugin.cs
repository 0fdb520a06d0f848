// Stand-in for the loyalty module, a separate module whose own logic is not part of this
// project: it only writes a line for each call to Serilog's Log and hands in two subscriptions.
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlayPlugin
{
    public static class PluginContext
    {
        public static void Initialize()
        {
            Log.Information("Loyalty module context initialized.");
        }
    }

    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            Log.Information("Loyalty module running: {ProjectName:l} {ReleaseVersion:l} {ReleaseType:l}",
                projectName, releaseVersion, releaseType);
            subscriptions.Push(new Subscription("Subscription 1"));
            subscriptions.Push(new Subscription("Subscription 2"));
        }

        public static void Stop()
        {
            Log.Information("Loyalty module stopped.");
        }

        private sealed class Subscription : IDisposable
        {
            private readonly string name;

            public Subscription(string name)
            {
                this.name = name;
            }

            public void Dispose()
            {
                Log.Information("{Name:l} released.", name);
            }
        }
    }
}
