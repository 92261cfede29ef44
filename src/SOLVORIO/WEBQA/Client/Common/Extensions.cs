/*
 * Sequence helpers with no shared state. ForEachEx applies an action item by item. ToDataTable
 * reflects over T once to build the columns, then fills one row per item. Both treat a null source
 * as empty instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace SOLVORIO.WEBQA.Client.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Runs the action on each item in order.
        /// </summary>
        public static void ForEachEx<T>(this IEnumerable<T> source, Action<T> action)
        {
            // The action is checked first, so a null action throws even when the source is null.
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            if (source == null)
            {
                return;
            }
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// One column per public property, in declaration order and named after it; one row per item.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> source)
        {
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.MetadataToken)
                .ToArray();
            var table = new DataTable(typeof(T).Name);
            foreach (var property in properties)
            {
                // DataColumn cannot take Nullable<T>, so an int? property becomes an int column
                // and its null values become DBNull.
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }
            if (source == null)
            {
                return table;
            }
            foreach (var item in source)
            {
                var row = table.NewRow();
                foreach (var property in properties)
                {
                    // A null item gives a row with DBNull in every column.
                    row[property.Name] = (item == null ? null : property.GetValue(item)) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
