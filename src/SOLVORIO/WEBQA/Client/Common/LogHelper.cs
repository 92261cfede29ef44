using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using SOLVORIO.CommInterface;
using System;
using System.IO;
using System.Linq;

namespace SOLVORIO.WEBQA.Client.Common
{
    /// <summary>
    /// The bundle's log: Logs/DORVETOR.log under the working directory. Called from worker threads and
    /// inside catch blocks, so it is thread-safe and never throws.
    /// </summary>
    public static class LogHelper
    {
        private const string RepositoryName = "DORVETOR";
        private static readonly object SyncRoot = new object();
        private static ILog _log;
        private static bool _isConfigured;

        /// <summary>
        /// The host window's service, as the bundle found it at start; may be null.
        /// </summary>
        public static ICommInterface logInterface { get; set; }

        public static void WriteLog(string message)
        {
            try
            {
                Logger?.Info(message);
            }
            catch
            {
                // Logging must never break the caller.
            }
        }

        public static void WriteLog(string tag, Exception ex)
        {
            try
            {
                Logger?.Error(tag, ex);
            }
            catch
            {
                // Logging must never break the caller.
            }
        }

        private static ILog Logger
        {
            get
            {
                lock (SyncRoot)
                {
                    if (!_isConfigured)
                    {
                        _isConfigured = true;
                        _log = CreateLogger();
                    }
                    return _log;
                }
            }
        }

        /// <summary>
        /// Configures a repository of its own in code, so the host's log4net setup is left alone.
        /// </summary>
        private static ILog CreateLogger()
        {
            var repository = LogManager.GetAllRepositories().FirstOrDefault(r => r.Name == RepositoryName)
                ?? LogManager.CreateRepository(RepositoryName);
            var hierarchy = (Hierarchy)repository;
            if (!hierarchy.Configured)
            {
                var layout = new PatternLayout("%date [%thread] %-5level %message%newline%exception");
                layout.ActivateOptions();
                var appender = new RollingFileAppender
                {
                    File = Path.Combine(Directory.GetCurrentDirectory(), "Logs", "DORVETOR.log"),
                    AppendToFile = true,
                    RollingStyle = RollingFileAppender.RollingMode.Size,
                    MaximumFileSize = "5MB",
                    MaxSizeRollBackups = 5,
                    StaticLogFileName = true,
                    LockingModel = new FileAppender.MinimalLock(),
                    Layout = layout
                };
                appender.ActivateOptions();
                hierarchy.Root.AddAppender(appender);
                hierarchy.Root.Level = Level.All;
                hierarchy.Configured = true;
            }
            return LogManager.GetLogger(RepositoryName, RepositoryName);
        }
    }
}
