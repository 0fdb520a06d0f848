/*
 * The tests build and dispose Plugin.EntryPoint with the test class standing in as the till, then
 * compare its recorded lines with exact sequences. The constructor points PluginContext at the
 * instance before any EntryPoint exists, so a start reads terminal and restaurant data from it and
 * writes into its list. The loyalty and view-session stubs write through Serilog's static Log, yet
 * the expected lines hold their messages as INFO lines, so the tests rely on the plug-in routing
 * Serilog into PluginContext.Log. One test builds a logger with only IikoSink to check level
 * mapping, and another catches the Sentry event through an event processor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// Serilog's Log, PluginContext and the Sentry SDK are static, so every test sits in this one
    /// class and they run one at a time, each through a till that records its log lines.
    /// </summary>
    public sealed class EntryPointTests : ILog, IOperationService, ITerminal, IRestaurant
    {
        /// <summary>
        /// The lines a successful start writes, in order; the last is at Warn, which matters for
        /// the breadcrumb check at the end.
        /// </summary>
        private static readonly string[] StartLines =
        {
            "INFO Loyalty module context initialized.",
            "INFO View session opened.",
            "INFO Loyalty module running: iiko-sailplay 10.7.1 dev",
            "WARN Start project:\"iiko-sailplay\", version:\"10.7.1\", env:\"dev\""
        };

        private readonly List<string> lines = new List<string>();
        /// <summary>
        /// When set, GetHostRestaurant throws, so a start fails partway.
        /// </summary>
        private bool restaurantFails;

        /// <summary>
        /// xUnit creates a new instance for each test, so each test begins with an empty list and a
        /// PluginContext that points at its own instance.
        /// </summary>
        public EntryPointTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        public Guid Id { get; } = Guid.NewGuid();

        string ITerminal.Name => "Till 1";

        string IRestaurant.Name => "Cafe Central";

        public string DepartmentCode => "DEP-7";

        public ITerminal GetHostTerminal() => this;

        /// <summary>
        /// The failure test expects this exception to be the only thing logged, as one Error line
        /// that holds the message and the exception type name.
        /// </summary>
        public IRestaurant GetHostRestaurant() => restaurantFails ? throw new InvalidOperationException("No restaurant") : this;

        /// <summary>
        /// Each method puts the level word first, and the overloads that take an exception add the
        /// type name rather than the message, so "Failed" with a TimeoutException becomes "ERROR
        /// Failed TimeoutException".
        /// </summary>
        void ILog.Info(string message) => lines.Add("INFO " + message);

        void ILog.Warn(string message) => lines.Add("WARN " + message);

        void ILog.Warn(string message, Exception exception) => lines.Add("WARN " + message + " " + exception.GetType().Name);

        void ILog.Error(string message) => lines.Add("ERROR " + message);

        void ILog.Error(string message, Exception exception) => lines.Add("ERROR " + message + " " + exception.GetType().Name);

        [Fact]
        public void StartRunsModuleAndViewSessionThenLogsStartAtWarn()
        {
            using (new EntryPoint())
            {
                // The check sits inside the using block, so only start lines are compared, before
                // Dispose adds its stop lines.
                Assert.Equal(StartLines, lines);
            }
        }

        [Fact]
        public void FailedStartIsLoggedAndStopStillRuns()
        {
            restaurantFails = true;
            var entryPoint = new EntryPoint();
            Assert.Equal(new[] { "ERROR No restaurant InvalidOperationException" }, lines);
            entryPoint.Dispose();
            // Only the last line is checked, because Dispose still runs its stop steps after a
            // failed start.
            Assert.Equal("INFO Plugin stopped.", lines.Last());
        }

        [Fact]
        public void StopReleasesSubscriptionsInReverseOrderAndEndsInPluginStopped()
        {
            // Subscriptions leave the stack last in, first out, so Subscription 2 is released
            // before Subscription 1, between the loyalty stop and the view-session shutdown.
            new EntryPoint().Dispose();
            Assert.Equal(new[]
            {
                "INFO Loyalty module stopped.",
                "INFO Subscription 2 released.",
                "INFO Subscription 1 released.",
                "INFO View session shut.",
                "INFO Plugin stopped."
            }, lines.Skip(StartLines.Length));
        }

        [Fact]
        public void IikoSinkMapsLevelsAndRendersWithTheGivenCulture()
        {
            // The Verbose minimum lets Debug reach the sink, and the comma separator makes 1.5
            // render as "1,5".
            var logger = new LoggerConfiguration().MinimumLevel.Verbose()
                .WriteTo.IikoSink(new NumberFormatInfo { NumberDecimalSeparator = "," })
                .CreateLogger();
            logger.Error(new TimeoutException(), "Failed");
            logger.Error("Failed {Amount}", 1.5);
            logger.Information("Paid");
            logger.Warning(new TimeoutException(), "Slow");
            logger.Debug("Detail");
            logger.Fatal(new TimeoutException(), "Crashed");
            // Fatal and Error map to ERROR, Warning and Debug to WARN, and Information to INFO.
            Assert.Equal(new[]
            {
                "ERROR Failed TimeoutException",
                "ERROR Failed 1,5",
                "INFO Paid",
                "WARN Slow TimeoutException",
                "WARN Detail",
                "ERROR Crashed TimeoutException"
            }, lines);
        }

        [Fact]
        public void WarningReachesSentryWithTillTagsAndEarlierLinesAsBreadcrumbs()
        {
            SentryEvent sent = null;
            using (new EntryPoint())
            {
                // Returning null from an event processor drops the event, so it is captured here
                // without being sent.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e =>
                {
                    sent = e;
                    return null;
                }));
                Log.Warning("Order {Number} stuck", 12);
            }
            Assert.Equal("Order 12 stuck", sent.Message.Message);
            Assert.Equal(SentryLevel.Warning, sent.Level);
            Assert.Equal(Consts.ReleaseVersion, sent.Release);
            Assert.Equal(Consts.ReleaseType, sent.Environment);
            Assert.Equal(Id.ToString(), sent.Tags["TerminalId"]);
            Assert.Equal("Till 1", sent.Tags["TerminalName"]);
            Assert.Equal("Cafe Central", sent.Tags["RestaurantName"]);
            Assert.Equal("DEP-7", sent.Tags["DepartmentCode"]);
            // The start's WARN line is not a breadcrumb, since a level that reaches Sentry as an
            // event takes the sink's event branch and skips the breadcrumb branch.
            Assert.Equal(
                new[] { "Loyalty module context initialized.", "View session opened.", "Loyalty module running: iiko-sailplay 10.7.1 dev" },
                sent.Breadcrumbs.Select(b => b.Message));
        }
    }
}
