using System;
using System.IO;

namespace SOLVORIO.WEBQA.Client.Infrastructure
{
    /// <summary>
    /// The process-wide local store, WEBQA.db in the working directory, opened on first use.
    /// </summary>
    public static class LoaclDbHepler
    {
        private static readonly Lazy<WEBQADAL> _webqadal = new Lazy<WEBQADAL>(
            () => new WEBQADAL(Path.Combine(Environment.CurrentDirectory, "WEBQA.db")));

        public static WEBQADAL WEBQADAL => _webqadal.Value;
    }
}
