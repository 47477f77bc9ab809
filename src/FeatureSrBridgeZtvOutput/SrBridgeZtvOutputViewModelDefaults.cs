/*
 * Supplies fixed default data for the ZTV output feature: a map from stored curve codes to display
 * names, and a default list of (byte, double) points for the user-specified curve. Both are static
 * getters that build new collections on every call, so a caller that edits a result never changes
 * what the next caller gets.
 */
using System;
using System.Collections.Generic;

namespace FeatureSrBridgeZtvOutput
{
    public static class SrBridgeZtvOutputViewModelDefaults
    {
        /// <summary>
        /// Keys are the stored curve codes and are not sequential; key 255 is the user-specified
        /// curve. A new dictionary is built on every access.
        /// </summary>
        public static Dictionary<byte, string> ZtvCurves
        {
            get
            {
                var ztvCurves = new Dictionary<byte, string>
                {
                    {0, "Constant Sink Current"},
                    {1, "Constant Output Voltage"},
                    {3, "Constant Sink Current (NEMA 3 Reference)"},
                    {10, "Constant Sink Current (NEMA 10 Reference)"},
                    {255, "User-Specified"}
                };
                return ztvCurves;
            }
        }

        /// <summary>
        /// Holds nineteen points whose second values fall strictly from 10 to 4.6; the first values
        /// mostly rise, but (8, 9.14) sits fourth, between 12 and 13, so the list is not ordered by
        /// its first item and sorting on it would move that point.
        /// </summary>
        public static List<Tuple<byte, double>> DefaultUserSelectedCurve
        {
            get
            {
                var defaultUserSelectedCurve = new List<Tuple<byte, double>>
                {
                    new Tuple<byte, double>(1, 10),
                    new Tuple<byte, double>(11, 9.8),
                    new Tuple<byte, double>(12, 9.53),
                    new Tuple<byte, double>(8, 9.14),
                    new Tuple<byte, double>(13, 8.9),
                    new Tuple<byte, double>(14, 8.6),
                    new Tuple<byte, double>(15, 8.3),
                    new Tuple<byte, double>(16, 8),
                    new Tuple<byte, double>(17, 7.7),
                    new Tuple<byte, double>(18, 7.4),
                    new Tuple<byte, double>(19, 7.2),
                    new Tuple<byte, double>(20, 6.99),
                    new Tuple<byte, double>(21, 6.8),
                    new Tuple<byte, double>(22, 6.62),
                    new Tuple<byte, double>(23, 6.45),
                    new Tuple<byte, double>(24, 6.29),
                    new Tuple<byte, double>(25, 6.14),
                    new Tuple<byte, double>(26, 6),
                    new Tuple<byte, double>(100, 4.6),
                };
                return defaultUserSelectedCurve;
            }
        }
    }
}
