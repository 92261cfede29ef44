/*
 * Wraps one check's detail of type T with the monitor, action type, time and a boolean verdict.
 */
using System;

namespace SOLVORIO.WEBQA.Client.Models.QaBusiness
{
    public class QaResult<T>
    {
        public T Detail { get; set; }
        public DateTime DoActionTime { get; set; }
        public bool IsPassed { get; set; }
        public Models.Monitor Monitor { get; set; }
        public ActionType ActionType { get; set; }
    }
}
