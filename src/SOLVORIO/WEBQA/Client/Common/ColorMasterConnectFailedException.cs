/*
 * Thrown by Sensor.Measure when the ColorMaster device's Open returns false; the three
 * constructors just pass their arguments to Exception.
 */
using System;

namespace SOLVORIO.WEBQA.Client.Common
{
    /// <summary>
    /// The ColorMaster colorimeter could not be connected.
    /// </summary>
    public class ColorMasterConnectFailedException : Exception
    {
        public ColorMasterConnectFailedException()
        {
        }

        public ColorMasterConnectFailedException(string message) : base(message)
        {
        }

        public ColorMasterConnectFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
