using System;
using Resto.Front.Api;

namespace Example
{
    /// <summary>
    /// Does the till's part: prints its log, answers with the terminal name, restaurant name and
    /// department code given on the command line, creates the plug-in, then disposes it.
    /// </summary>
    internal sealed class Till : ILog, IOperationService, ITerminal, IRestaurant
    {
        private readonly string[] args;

        private Till(string[] args)
        {
            this.args = args;
        }

        public Guid Id { get; } = Guid.NewGuid();

        string ITerminal.Name => args[0];

        string IRestaurant.Name => args[1];

        public string DepartmentCode => args[2];

        public ITerminal GetHostTerminal() => this;

        public IRestaurant GetHostRestaurant() => this;

        public void Info(string message) => Console.WriteLine("INFO " + message);

        public void Warn(string message) => Console.WriteLine("WARN " + message);

        public void Warn(string message, Exception exception) => Warn(message + " " + exception.GetType().Name);

        public void Error(string message) => Console.WriteLine("ERROR " + message);

        public void Error(string message, Exception exception) => Error(message + " " + exception.GetType().Name);

        private static void Main(string[] args)
        {
            var till = new Till(args);
            PluginContext.Log = till;
            PluginContext.Operations = till;
            new Plugin.EntryPoint().Dispose();
        }
    }
}
