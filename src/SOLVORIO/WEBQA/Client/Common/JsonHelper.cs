/*
 * Wraps Json.NET behind one shared settings object that drops reference loops instead of throwing
 * on them. Both methods catch every exception, log it through LogHelper under the method's name,
 * and return null or default(T), so callers must check the result.
 */
using Newtonsoft.Json;
using System;

namespace SOLVORIO.WEBQA.Client.Common
{
    /// <summary>
    /// JSON for stored details and host/server payloads. Never throws: bad input gives null or default.
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string SerializeObject(object value)
        {
            if (value == null)
            {
                return null;
            }
            try
            {
                return JsonConvert.SerializeObject(value, Settings);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("JsonHelper.SerializeObject", ex);
                return null;
            }
        }

        public static T DeserializeJsonToObject<T>(string json)
        {
            // Empty or whitespace text returns default without logging: null for classes, 0 for
            // int.
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(json, Settings);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("JsonHelper.DeserializeJsonToObject", ex);
                return default(T);
            }
        }
    }
}
