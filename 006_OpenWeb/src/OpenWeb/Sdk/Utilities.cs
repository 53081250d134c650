/*
 * Collects static helpers for OpenMI linkable components: prefixed logging, argument records with
 * typed lookup, time conversion and time-horizon checks, text formatting of number arrays and
 * value sets, parsing of quoted free-format lines, path resolution, and reading and writing the
 * omi XML that names a component's assembly, type and arguments. On the loading path, Arguments
 * validates and parses the XML into IArgument objects, resolving file and path values through
 * ResolveArgumentValue, and Instantiate then creates the named type by reflection; OmiXml writes
 * the same shape back out. For time checks, GetTimeHorizon builds a horizon from a property
 * dictionary, and CheckTimeValid and CheckTimesValid test times against it through IsLater and
 * TimeToTimeStamp with a tolerance. The only shared state is a static lock object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Fenbeno.OpenMI.Sdk.DevelopmentSupport;
using Fenbeno.OpenMI.Sdk.Backbone;
using System.IO;
using OpenMI.Standard;
using ValueType = OpenMI.Standard.ValueType;
using ArgumentComplexType = OpenWeb.Sdk.LinkableComponentComplexTypeArgument;
using LinkableComponentComplexType = OpenWeb.Sdk.LinkableComponentComplexType;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Every method here is static; the nested classes are the only types with instance state.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Wraps an optional ILogger so that every message gets a fixed prefix, and Log does
        /// nothing when no logger is set. For example, prefix "Model" and message "started" are
        /// logged as "Model =&gt; started".
        /// </summary>
        public class LoggerProxy
        {
            private ILogger _logger;
            public ILogger Logger
            {
                get { return _logger; }
                set { _logger = value; }
            }

            /// <summary>
            /// Holds the prefix with its " =&gt; " separator already appended, so the getter
            /// returns the separator too; the default empty prefix adds no separator at all.
            /// </summary>
            private string _prefix = "";
            public string Prefix {
                get { return _prefix; }
                // Assigning the value read from the getter adds a second separator, because " => "
                // is appended on every set.
                set { _prefix = value + " => "; }  
            }
            public LoggerProxy(string prefix)
            {
                _prefix = prefix + " => ";
            }
            /// <summary>
            /// Leaves both logger and prefix unset; Log drops messages until Logger is assigned.
            /// </summary>
            public LoggerProxy()
            {
            }
            public LoggerProxy(ILogger logger)
            {
                _logger = logger;
            }

            public LoggerProxy(ILogger logger,string prefix)
            {
                _logger = logger;
                _prefix = prefix + " => ";
            }
            /// <summary>
            /// Because a missing logger is skipped silently, callers such as ValidValueType can log
            /// without null checks.
            /// </summary>
            public void Log(ELogSeverity severity, string message)
            {
                if (_logger != null)
                    _logger.Log(severity, _prefix + message);
            }
        }
        #region IArg Members

        /// <summary>
        /// An argument record made of key, optional description, string value and an ArgType tag;
        /// the typed Parse methods below use the tag to decide whether a value may be read as that
        /// type.
        /// </summary>
        public class Arg : IArg
        {
            private string _key;
            /// <summary>
            /// The type name is parsed with Enum.Parse, so it must match an ArgType member name
            /// exactly, case included, or an ArgumentException is thrown.
            /// </summary>
            public Arg(string key, string description, string value, String type)
            {
                _key = key;
                _description = description;
                _value = value;
                _type = (ArgType)Enum.Parse(typeof(ArgType), type);
            }
            public Arg(string key, string value, String type)
            {
                _key = key;
                _value = value;
                _type = (ArgType)Enum.Parse(typeof(ArgType), type);
            }

            /// <summary>
            /// Leaves Type at the default value of ArgType and Value empty.
            /// </summary>
            public Arg(string key, string description)
            {
                _key = key;
                _description = description;
            }

            public Arg(string key, string description, ArgType type)
            {
                _key = key;
                _description = description;
                _type = type;
            }
            public string Key
            {
                get { return _key; }
            }

            private string _description = "";

            public string Description
            {
                get { return _description; }
            }

            private string _value = "";

            public string Value
            {
                get { return _value; }
                set { _value = value; }
            }

            private ArgType _type;

            public ArgType Type
            {
                get { return _type; }
            }
        }
        #endregion
        /// <summary>
        /// Uses decimal megabytes (10^6 bytes), so 2,500,000 bytes gives 2.5.
        /// </summary>
        public static double ToMb(long bytes)
        {
            return (1.0e-6) * bytes;
        }

        /// <summary>
        /// Builds a multi-line text report of a process's memory, priority and processor-time
        /// figures, indented with tabs.
        /// </summary>
        public static string ProcessStatistics(System.Diagnostics.Process process)
        {
            // Checked first because most Process figures cannot be read after the process has
            // exited.
            if (process.HasExited)
                return "Process Statistics: has Exited";
            // Refresh discards cached values, so the figures reflect the moment of the call.
            process.Refresh();
            string sStats = string.Format("Process Statistics:\n\t{0}", process.ToString());
            sStats += "\n\tAllocated Memory usage (Mb):";
            sStats += string.Format("\n\t\tPhysical:{0}, Virtual:{1}, Paged:{2}, NonPaged:{3}",
                                    ToMb(process.WorkingSet64), ToMb(process.VirtualMemorySize64), ToMb(process.PagedSystemMemorySize64), ToMb(process.NonpagedSystemMemorySize64));
            sStats += string.Format("\n\t\tCurrentPaged:{0}, Private:{1}",
                                     ToMb(process.PagedMemorySize64), ToMb(process.PrivateMemorySize64));
            // The working-set limits are printed raw, not passed through ToMb like the other
            // figures.
            sStats += string.Format("\n\t\tPhysical Limits: Min:{0}, Max:{1}", process.MinWorkingSet.ToString(), process.MaxWorkingSet.ToString());
            sStats += "\n\tPeak Memory usage (Mb):";
            sStats += string.Format("\n\t\tPhysical:{0}, Virtual:{1}, Paged:{2}",
                                     ToMb(process.PeakWorkingSet64), ToMb(process.PeakVirtualMemorySize64), ToMb(process.PeakPagedMemorySize64));
            sStats += "\n\tPriority:";
            sStats += string.Format("\n\t\tBase:{0}, Class:{1}", process.BasePriority, process.PriorityClass);
            sStats += "\n\tProcessor time:";
            sStats += string.Format("\n\t\tTotal:{0} = User:{1} + Privileged:{2}",
                                     process.TotalProcessorTime, process.UserProcessorTime, process.PrivilegedProcessorTime);
            return sStats;
        }

        /// <summary>
        /// Accepts only time stamps; a time span throws instead of being reduced to one of its
        /// ends, unlike TimeToTimeStamp.
        /// </summary>
        public static double CreateModifiedJulianDate(ITime time)
        {
            if (time is ITimeStamp)
            {
                return ((ITimeStamp)time).ModifiedJulianDay;
            }
            throw new InvalidCastException("Cannot convert ITimeSpan to a single Modified Julian date");
        }

        /// <summary>
        /// Parses the text with the given culture's date format and converts the result to a
        /// Modified Julian day number.
        /// </summary>
        public static double CreateModifiedJulianDate(string sDate, System.Globalization.CultureInfo info)
        {
            DateTime date;
            try
            {
                date = DateTime.Parse(sDate, info.DateTimeFormat);
            }
            catch (System.Exception ex)
            {
                // Check culture attribute in model.xml time_horizon elements
                throw new System.ArgumentException(string.Format("Unreconised DateTime format {0} does not match {1} for culture {2} Check culture attribute in model.xml time_horizon elements", sDate, info.DateTimeFormat.FullDateTimePattern, info.EnglishName), ex);
            }
            
            // Any parse failure has already been turned into an ArgumentException that names the
            // expected full pattern and the culture.
            return CalendarConverter.Gregorian2ModifiedJulian(date);
        }

        /// <summary>
        /// Compares both times as Modified Julian days, spans taken at their end. For example, a =
        /// 100.5 and b = 100.0 give true with epsilon 0.1 but false with epsilon 0.6, because a
        /// must exceed b + epsilon.
        /// </summary>
        public static bool IsLater(ITime t1, ITime t2, double timeEpsilon)
        {
            bool IsLater = false;
            double a, b;
            a = TimeToTimeStamp(t1).ModifiedJulianDay;
            b = TimeToTimeStamp(t2).ModifiedJulianDay;
            if (a > b + timeEpsilon)
                IsLater = true;
            else
                IsLater = false;
            return IsLater;
        }

        /// <summary>
        /// Always returns a new TimeStamp; a span is reduced to its End, so a span counts as
        /// "later" by its end time in IsLater.
        /// </summary>
        public static TimeStamp TimeToTimeStamp(ITime time)
        {
            if (time is ITimeStamp)
                return new TimeStamp(((ITimeStamp)time).ModifiedJulianDay);
            if (time is ITimeSpan)
                return new TimeStamp(((ITimeSpan)time).End.ModifiedJulianDay);
            throw new Exception("Unreconised type derived from ITime");
        }

        // Check that a double[] of times are within the timeHorizon
        public static void CheckTimesValid(ITimeSpan timeHorizon, double[] times, double timeEpsilon, ILogger iLogger)
        {
            // A single TimeStamp is reused for every entry, its day value being overwritten before
            // each check.
            TimeStamp ts = new TimeStamp();
            for (int i = 0; i < times.Length; i++)
            {
                ts.ModifiedJulianDay = times[i];
                try
                {
                    CheckTimeValid(timeHorizon, ts, timeEpsilon);
                }
                catch (Exception ex)
                {
                    // With a logger, each out-of-horizon time is logged and the loop continues, so
                    // all bad times are reported; without one, the first failure throws with the
                    // cause attached.
                    if (iLogger != null)
                    {
                        iLogger.Log(ELogSeverity.Error, "CheckTimesValid(timeHorizon, times, timeEpsilon); " + ex.Message);
                    }
                    else
                    {
                        throw new Exception("CheckTimesValid(timeHorizon, times, timeEpsilon);", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Formats the whole array; see the overload for the format rules.
        /// </summary>
        public static string ToCSV(double[] doubles, string format)
        {
            return ToCSV(doubles, format, 0, doubles.Length);
        }

        /// <summary>
        /// Joins values with commas and no spaces. A format holding ":" is used as is after the
        /// index (for example ",8:F2" for alignment), otherwise it is treated as a format string,
        /// so "F1" on {1,2,3} gives "1.0,2.0,3.0".
        /// </summary>
        public static string ToCSV(double[] doubles, string format, int offset, int count)
        {
            // An empty range returns an empty string before the array is touched, so doubles may
            // be null when count is 0.
            if (count == 0) return "";
            if (offset + count > doubles.Length)
                throw new Exception(string.Format("ToCSV ERROR {0} {1} {2}", doubles.Length, offset, count) + "]");
            string formatItem = (format.Contains(":")) ? "{0" + format + "}" : "{0:" + format + "}";
            // A single value skips the builder and the trailing-separator logic.
            if (count == 1) return string.Format(formatItem, doubles[offset]);
            string formatItemPlus = formatItem + ",";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count - 1; i++)
                sb.AppendFormat(formatItemPlus, doubles[offset + i]);
            sb.AppendFormat(formatItem, doubles[offset + count - 1]);
            return sb.ToString();
        }

        /// <summary>
        /// A null array is treated as having zero values and prints as "label = []".
        /// </summary>
        public static string FormatAsMatrix(string label, double[] doubles, string format, int columns)
        {
            int count = (doubles != null) ? doubles.Length : 0;
            return FormatAsMatrix(label, doubles, format, columns, 0, count);
        }

        /// <summary>
        /// Prints values as rows of the given number of columns inside "label = [ ... ]"; short
        /// ranges stay on one line through ToCSV.
        /// </summary>
        public static string FormatAsMatrix(string label, double[] doubles, string format, int columns, int offset, int count)
        {
            if (count == 0) return label + " = []";
            if (count + offset > doubles.Length)
                throw new Exception(string.Format("FormatAsMatrix ERROR {0} {1} {2}", doubles.Length, offset, count) + "]");
            if (count < columns)
                return label + " = [" + Utilities.ToCSV(doubles, format, offset, count) + "]";
            // Unlike ToCSV, every item including the last carries a trailing comma.
            string formatItem = (format.Contains(":")) ? "{0" + format + "}," : "{0:" + format + "},";
            StringBuilder sb = new StringBuilder();
            sb.Append(label + " = [\r\n");
            sb.AppendFormat(formatItem, doubles[offset]);
            // Once count reaches columns, columns is used as a divisor and must be above zero. For
            // 5 values in 2 columns the text is "label = [", then "1,2,", "3,4,", "5," on separate
            // lines, then "]".
            for (int i = 1; i < count; i++)
            {
                if ((i % columns) == 0) sb.Append("\r\n");
                sb.AppendFormat(formatItem, doubles[i + offset]);
            }
            // A final line break is added only after a partial last row, so a full last row is
            // followed directly by "]".
            if (count % columns != 0) sb.Append("\r\n");
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// Throws when the time lies outside the horizon by more than timeEpsilon; a null horizon
        /// accepts any time. A time equal to a bound, or within epsilon beyond it, passes.
        /// </summary>
        public static void CheckTimeValid(ITimeSpan timeHorizon, ITime time, double timeEpsilon)
        {
            if (timeHorizon == null) return;

            if (time is ITimeSpan) // check both start and end (equality not allowed)
            {
                // A span is checked at both ends: its start may not precede the horizon start and
                // its end may not follow the horizon end.
                if (IsLater(timeHorizon.Start, ((ITimeSpan)time).Start, timeEpsilon))
                    throw new Exception(String.Format("Time {0} is outside TimeHorizon {1}",
                                                       ToString(time), ToString(timeHorizon)));
                if (IsLater(((ITimeSpan)time).End, timeHorizon.End, timeEpsilon))
                    throw new Exception(String.Format("Time {0} is outside TimeHorizon {1}",
                                                       ToString(time), ToString(timeHorizon)));
            }

            else if (time is ITimeStamp)// check both start and end (inequalities not allowed)
            {
                if (IsLater(timeHorizon.Start, (ITimeStamp)time, timeEpsilon))
                    throw new Exception(String.Format("Time {0} is outside TimeHorizon {1}",
                                                       ToString(time), ToString(timeHorizon)));
                if (IsLater((ITimeStamp)time, timeHorizon.End, timeEpsilon))
                    throw new Exception(String.Format("Time {0} is outside TimeHorizon {1}",
                                                       ToString(time), ToString(timeHorizon)));
            }
            else throw new Exception("Unreconised type derived from ITime");
        }

        /// <summary>
        /// Returns null unless both the start and end keys are present, and callers that pass this
        /// on to CheckTimeValid then accept every time. Values are parsed with double.Parse under
        /// the current culture.
        /// </summary>
        public static ITimeSpan GetTimeHorizon(Dictionary<string,string> properties)
        {
            if (!properties.ContainsKey("OpenWEB_SDK.ArgDouble.HorizonStartModJulian") || !properties.ContainsKey("OpenWEB_SDK.ArgDouble.HorizonEndModJulian"))
                return null;
            return new Fenbeno.OpenMI.Sdk.Backbone.TimeSpan(new TimeStamp(double.Parse(properties["OpenWEB_SDK.ArgDouble.HorizonStartModJulian"])),
                                new TimeStamp(double.Parse(properties["OpenWEB_SDK.ArgDouble.HorizonEndModJulian"])));
        }

        /// <summary>
        /// Time stamps are converted to Gregorian dates and printed with DateTime.ToString; spans
        /// print as "[start,end]" by recursion.
        /// </summary>
        public static string ToString(ITime time)
        {
            if (time is ITimeStamp)
            {
                return CalendarConverter.ModifiedJulian2Gregorian(((ITimeStamp)time).ModifiedJulianDay).ToString();
            }
            if (time is ITimeSpan)
            {
                return String.Format("[{0},{1}]", ToString(((ITimeSpan)time).Start), ToString(((ITimeSpan)time).End));
            }
            throw new Exception("Unreconised type derived from ITime");
        }

        /// <summary>
        /// Same conversion as the time-stamp case of ToString, for a bare Modified Julian day
        /// number.
        /// </summary>
        public static string ToTimeString(double modJulian)
        {
            return CalendarConverter.ModifiedJulian2Gregorian(modJulian).ToString();
        }
        // Read file of standard form
        // "Some Strings","Other Strings"
        // 1 2 3 4 5 ... etc.
        // 34 5678 9 ... etc

        public static string FortranFreeFormatString(string s)
        {
            if (s.Contains("\""))
                throw new Exception("Id not allowed to contain a \" character");
            return string.Format("\"{0}\"", s);
        }

        /// <summary>
        /// Collects each quoted string in order. For the line "a","bc" 1 2 the first pass finds
        /// quotes at 0 and 2 and takes "a", the next finds 4 and 7 and takes "bc", and the third
        /// finds no quote and stops.
        /// </summary>
        public static void ExtractFreeFormatStrings(string line, out List<string> strings)
        {
            strings = new List<string>();
            int beginQuote = -1;
            int endQuote = -1;
            while (true)
            {
                beginQuote = line.IndexOf("\"", endQuote + 1) + 1;
                endQuote = line.IndexOf("\"", beginQuote + 1);
                // Stops when no further opening or closing quote is found, or when the closing
                // quote immediately follows the opening one.
                if (endQuote <= 0 || beginQuote <= 0 || endQuote - beginQuote <= 0) break;
                strings.Add(line.Substring(beginQuote,endQuote-beginQuote));
            }
        }

        /// <summary>
        /// Reads the quoted strings as ExtractFreeFormatStrings does, then parses the text after
        /// the last quote as integers.
        /// </summary>
        public static void ExtractFreeFormatStringsThenInts(string line, out List<string> strings,out List<int> ints)
        {
            strings = new List<string>();
            ints = new List<int>();
            // Find quoted text
            int beginQuote = -1;
            int endQuote = -1;
            while (true)
            {
                // Both bounds checks stop the search before an IndexOf start index could pass the
                // end of the line.
                if ( endQuote + 1 > line.Length) break;
                beginQuote = line.IndexOf("\"", endQuote + 1) + 1;
                if (beginQuote + 1 > line.Length) break;
                endQuote = line.IndexOf("\"", beginQuote + 1);
                if (line.Length == 0) break;
                if (endQuote > 0 && beginQuote > 0 && endQuote - beginQuote > 0)
                    strings.Add(line.Substring(beginQuote, endQuote - beginQuote));
                else if (beginQuote > 0 && line[beginQuote] == '"')
                {
                    strings.Add("");
                    endQuote = beginQuote + 1;
                }
                else break;
            }
            // Find Ints
            string sInts = line.Substring(line.LastIndexOf("\"") + 1).Trim();
            // A line with nothing after its last quote yields strings only.
            if (sInts.Equals("")) return;
            // The integers must be separated by single spaces; a doubled space gives an empty item
            // that int.Parse rejects.
            foreach (string sInt in sInts.Split(' '))
                ints.Add(int.Parse(sInt));
        }

        /// <summary>
        /// Builds a dot-joined id from the link, quantity and element-set ids, for example
        /// "L1.Flow.Nodes".
        /// </summary>
        public static string MakeUniqueId(IOpenWebLink iLink, IQuantity iQuantity, IElementSet iElementSet)
        {
            return MakeUniqueId(iLink.ID, iQuantity.ID, iElementSet.ID);
        }

        public static string MakeUniqueId(string one, string two, string three)
        {
            return string.Format("{0}.{1}.{2}", one, two, three);
        }
        public static string MakeUniqueId(string one, string two)
        {
            return string.Format("{0}.{1}", one, two);
        }

        /// <summary>
        /// Scalars print as "[1,2,3]" and vectors as "[(x,y,z)(x,y,z)]", with no separator between
        /// tuples. An empty set, or any value set that is neither scalar nor vector, gives "[]".
        /// </summary>
        public static string ToString(IValueSet values)
        {
            //inv: (self.oclIsTypeOf(ScalarSet) implies self.oclIsTypeOf((IScalarSet)self).Count > 0)
            if (values.Count < 1) return "[]";
            // inv: (self.oclIsTypeOf(VectorSet) implies self.oclIsTypeOf((IVectorSet)self).Count > 0)
            string s = "[";

            if (values is IScalarSet)
            {
                IScalarSet scalarSet = (IScalarSet)values;

                for (int i = 0; i < scalarSet.Count - 1; i++)
                    s = s + scalarSet.GetScalar(i).ToString() + ",";
                s = s + scalarSet.GetScalar(scalarSet.Count - 1).ToString() + "]";
            }
            else if (values is IVectorSet)
            {
                IVectorSet vectorSet = (IVectorSet)values;

                for (int i = 0; i < vectorSet.Count - 1; i++)
                {
                    s = s + "(" + vectorSet.GetVector(i).XComponent.ToString();
                    s = s + "," + vectorSet.GetVector(i).YComponent.ToString();
                    s = s + "," + vectorSet.GetVector(i).ZComponent.ToString() + ")";
                }
                s = s + "(" + vectorSet.GetVector(vectorSet.Count - 1).XComponent.ToString();
                s = s + "," + vectorSet.GetVector(vectorSet.Count - 1).YComponent.ToString();
                s = s + "," + vectorSet.GetVector(vectorSet.Count - 1).ZComponent.ToString() + ")";
                s = s + "]";
            }
            else return "[]";
            return s;
        }

        /// <summary>
        /// Check Quantity ValueType and ElementSetType
        /// </summary>
        public static bool ValidValueType(
            IQuantity q, ValueType vt, LoggerProxy loggerIfInvalid, ELogSeverity severity)
        {
            // On a mismatch the expected type is logged first and the actual one second, at the
            // caller's severity; loggerIfInvalid must not be null, though its inner logger may be.
            if (q.ValueType != vt)
            {
                loggerIfInvalid.Log(severity,
                string.Format("Invalid ValueType \"{0}\" != \"{1}\"",vt,q.ValueType));
                return false;
            }
            return true;
        }
        public static bool ValidElementType(
            IElementSet es, ElementType et, LoggerProxy loggerIfInvalid, ELogSeverity severity)
        {
            if (es.ElementType != et)
            {
                loggerIfInvalid.Log(severity, 
                    string.Format("Invalid ElementType \"{0}\" != \"{1}\"",et,es.ElementType));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Logs and returns false when the count differs; the message shows the actual count before
        /// the expected one.
        /// </summary>
        public static bool ValidElementCount(IElementSet es, int count, LoggerProxy loggerIfInvalid, ELogSeverity severity)
        {
            if (es.ElementCount != count)
            {
                loggerIfInvalid.Log(severity,
                    string.Format("Invalid ElementCount \"{0}\", Expected \"{1}\"", es.ElementCount, count));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The reverse test: fails only when the count equals the given value, for example to
        /// reject an empty set with count 0.
        /// </summary>
        public static bool ValidElementCountNegated(IElementSet es, int count, LoggerProxy loggerIfInvalid, ELogSeverity severity)
        {
            if (es.ElementCount == count)
            {
                loggerIfInvalid.Log(severity,
                    string.Format("Invalid ElementCount, Should not equal \"{0}\"", es.ElementCount));
                return false;
            }
            return true;
        }

        // Determine full path name for the given key
        public static string GetAbsoluteExistingFilePath<DICTIONARY>(DICTIONARY hash, string key) where DICTIONARY : IDictionary
        {
            string s = GetAbsoluteFilePath<DICTIONARY>(hash, key);
            if (!File.Exists(s))
                throw new Exception(string.Format("File does not exist \"{0}\"", s));
            return s;
        }

        // Determine full path name for the given key
        // Relative paths are resolved against the linkable component path.
        public static string GetAbsoluteFilePath<DICTIONARY>(DICTIONARY hash, string key) where DICTIONARY : IDictionary
        {
            string sConfig = "";
            string path = "";
            string file = "";
            string filepath = "";
            try
            {
                sConfig = (string)hash[key];
                path = Path.GetDirectoryName(sConfig);
                file = Path.GetFileName(sConfig);
                if (Path.IsPathRooted(path))
                {
                    filepath = Path.Combine(path, file);
                }
                else
                {
                    string dllpath = (string)hash["OpenWEB_SDK.ArgPath.LinkableComponent"];
                    string defaultedpath = Path.Combine(dllpath, path);
                    filepath = Path.Combine(defaultedpath, file);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown with the key and every intermediate value, so it is
                // clear which stage went wrong.
                string s = string.Format("Path in \"{0}\" = \"{1}\", path = \"{2}\", file = \"{3}\", filepath = \"{4}\"", key, sConfig, path, file, filepath);
                throw new Exception(s, ex);
            }
            return filepath;
        }

        /// <summary>
        /// Hands out one shared lock object for callers to synchronise access to exchange XML
        /// files; nothing in this class locks it.
        /// </summary>
        public static object GetExchangeXMLFileLock()
        {
            return _THREADLOCK_ExchangeXMLFile;
        }
        private static object _THREADLOCK_ExchangeXMLFile = new object();

        /// <summary>
        /// Loads the assembly from its file, finds the type by its namespace-qualified name and
        /// creates it with its public parameterless constructor.
        /// </summary>
        public static ILinkableComponent Instantiate(FileInfo assemblyFileInfo, string typeName)
        {
            if (!assemblyFileInfo.Exists)
                throw new ExceptionSdk("File not found: " + assemblyFileInfo.FullName);

            Assembly assembly = Assembly.LoadFrom(assemblyFileInfo.FullName);
            if (assembly == null)
                throw new ExceptionSdk("Cannot Load Assembly " + assemblyFileInfo.FullName);

            Type type = assembly.GetType(typeName);
            if (type == null) throw new ExceptionSdk(string.Format("Cannot get type {0} from Assembly {1}", typeName, assemblyFileInfo.FullName));

            // "as" gives null rather than throwing when the type does not implement
            // ILinkableComponent, which the next check reports.
            ILinkableComponent t = Activator.CreateInstance(type) as ILinkableComponent;

            if (t == null) throw new ExceptionSdk("Cannot create instance of type: " + type);
            return t;
        }

        /// <summary>
        /// Relative assembly and argument paths are resolved against the directory of the omi file.
        /// </summary>
        public static List<IArgument> Arguments(FileInfo omi, out FileInfo assembly, out string type)
        {
            using (StreamReader sr = new StreamReader(omi.FullName))
            {
                return Arguments(sr, omi.Directory, out assembly, out type);
            }
        }

        public static List<IArgument> Arguments(StreamReader omi, DirectoryInfo omiPath, out FileInfo assembly, out string type)
        {
            return Arguments(omi.ReadToEnd(), omiPath, out assembly, out type);
        }


        /// <summary>
        /// Expects a LinkableComponent root with Assembly and Type attributes and an Arguments
        /// child holding Argument elements with Key, Value, optional ReadOnly and Description
        /// attributes; the text and the embedded schema are first passed to XMLValidator.
        /// </summary>
        public static List<IArgument> Arguments(string omiXml, DirectoryInfo omiPath, out FileInfo assembly, out string type)
        {
            // Validate
            Stream stream = System.Reflection.Assembly.GetAssembly(typeof(LinkableComponent)).GetManifestResourceStream("OpenWeb.Sdk.OpenMI_LinkableComponent.xsd");
            XMLValidator xmlValidator = new XMLValidator();
            xmlValidator.Validate(omiXml, stream);


            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = true;
            xmlReaderSettings.IgnoreWhitespace = true;
            xmlReaderSettings.IgnoreProcessingInstructions = true;
            // Fragment conformance lets the reader start without requiring a full document prolog.
            xmlReaderSettings.ConformanceLevel = ConformanceLevel.Fragment;

            List<IArgument> arguments = new List<IArgument>();
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(omiXml), xmlReaderSettings))
            {
                // Both attributes are read before ReadStartElement moves the reader past the root
                // element.
                xmlReader.MoveToContent();
                string assemblyLeaf = xmlReader["Assembly"];
                if (Path.IsPathRooted(assemblyLeaf))
                {
                    assembly = new FileInfo(assemblyLeaf);
                }
                else
                {
                    assembly = new FileInfo(Path.Combine(omiPath.FullName, assemblyLeaf));
                }
                type = xmlReader["Type"];
                
                xmlReader.ReadStartElement("LinkableComponent");
                xmlReader.MoveToContent();

                // Recorded before ReadStartElement, because an empty Arguments element has no end
                // tag to consume later.
                bool argumentsEmpty = xmlReader.IsEmptyElement;
                xmlReader.ReadStartElement("Arguments");
                bool readOnly = false;
                // Arguments are kept in document order, and reading stops at the first element not
                // named Argument.
                while (xmlReader.Name == "Argument")
                {
                    xmlReader.MoveToContent();
                    // A missing ReadOnly attribute means false; otherwise bool.Parse accepts
                    // "true" or "false" in any case.
                    readOnly = (xmlReader["ReadOnly"] != null ? bool.Parse(xmlReader["ReadOnly"]) : false);
                    string value = ResolveArgumentValue(omiPath.FullName, xmlReader["Key"], xmlReader["Value"]);
                    arguments.Add(new Argument(xmlReader["Key"], value, readOnly, xmlReader["Description"]));
                    // Consumes the whole Argument element, so each one must be empty or hold text
                    // only.
                    xmlReader.ReadElementString();
                }
                // End tags consumed: Arguments (an empty <Arguments /> has none) and then LinkableComponent.
                if (!argumentsEmpty) xmlReader.ReadEndElement();// catch /LinkableComponent and /mi
                xmlReader.ReadEndElement();
            }
            return arguments;
        }

        /// <summary>
        /// Resolve file and path Arguments against omiPath for args with key .ArgFile. or .ArgPath.
        /// </summary>
        /// <param name="relativeTo">Directory where relative Arguments are resolved</param>
        /// <param name="key">Argument key</param>
        /// <param name="value">Argument value from omi.xml file (normally relative to omiPath)</param>
        /// <returns>Absolute Argument value</returns>
        public static string ResolveArgumentValue(string relativeTo, string key, string value)
        {
            // Only keys holding ".ArgFile." or ".ArgPath." are resolved; every other value is
            // returned unchanged. For example, key "X.ArgFile.Input" with value "in.txt" relative
            // to "/omi" gives "/omi/in.txt".
            if (!key.Contains(".ArgFile.") && !key.Contains(".ArgPath.")) return value; 
            // allowed rooted because dependent on the type (Binary/Text/PLC/*) of omi file 
            if (Path.IsPathRooted(value) || relativeTo == null) return value; 
            // If a key holds both markers, it is resolved as a file; FullName also folds ".."
            // segments into the path.
            if (key.Contains(".ArgFile."))
                return new FileInfo(Path.Combine(relativeTo, value)).FullName;
            if (key.Contains(".ArgPath."))
                return new DirectoryInfo(Path.Combine(relativeTo, value)).FullName;
            return value;
        }

        /// <summary>
        /// Uses the assembly's load location and the type's full name as the Assembly and Type
        /// values.
        /// </summary>
        public static string OmiXml(Type type, IArgument[] arguments)
        {
            return OmiXml(Assembly.GetAssembly(type).Location, type.ToString(), arguments);
        }

        /// <summary>
        /// Builds the serialisable LinkableComponent object from the arguments and writes it as
        /// indented XML text.
        /// </summary>
        public static string OmiXml(string assemblyLocation, string type, IArgument[] arguments)
        {
            LinkableComponentComplexType deserialised = new LinkableComponentComplexType();
            deserialised.Assembly = assemblyLocation;
            deserialised.Type = type;
            List<ArgumentComplexType> argumentComplexTypes = new List<ArgumentComplexType>(arguments.Length);
            ArgumentComplexType argumentComplexType;
            foreach (IArgument argument in arguments)
            {
                argumentComplexType = new LinkableComponentComplexTypeArgument();
                argumentComplexType.Key = argument.Key;
                argumentComplexType.Value = argument.Value;
                argumentComplexType.Description = argument.Description;
                // need to restore false read-onlys
                argumentComplexType.ReadOnlySpecified = true;
                argumentComplexType.ReadOnly = argument.ReadOnly;
                argumentComplexTypes.Add(argumentComplexType);
            }
            deserialised.Arguments = argumentComplexTypes.ToArray();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(LinkableComponentComplexType));
            
            using (MemoryStream ms = new MemoryStream())
            {
                // No byte order mark, which would show up as a leading character of the text.
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, new UTF8Encoding(false)))
                {
                    xmlTextWriter.Formatting = Formatting.Indented;
                    xmlTextWriter.IndentChar = ' ';
                    // Indents two spaces per level.
                    xmlTextWriter.Indentation = 2;
                    xmlSerializer.Serialize(xmlTextWriter, deserialised);
                    UTF8Encoding encoding = new UTF8Encoding();
                    // Flushed first, so nothing the writer still buffers is left out of the text.
                    xmlTextWriter.Flush();
                    return encoding.GetString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
                }
            }
        }

        /// <summary>
        /// Logs at Progress level before allocating, so if the allocation fails the log already
        /// names the array and its size; the returned array is all zeros.
        /// </summary>
        public static double[] InitialiseLargeArray(string name, int size, ILogger iLogger)
        {
            if (iLogger != null) iLogger.Log(ELogSeverity.Progress,
                    string.Format("Initialising {0} double[] array of size {1}", name, size));
            return new double[size];
        }

        /// <summary>
        /// Returns null if the resource is not embedded; the caller owns the returned stream and
        /// must dispose it.
        /// </summary>
        public static Stream GetLinkableComponentXsdStream()
        {
            Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(Utilities));
            Stream stream;
            stream = assembly.GetManifestResourceStream("OpenWeb.Sdk.OpenMI_LinkableComponent.xsd");
            return stream;
        }

        /// <summary>
        /// Parses under the current culture and turns any failure into an ExceptionSdk that quotes
        /// the text.
        /// </summary>
        public static double ParseDouble(string value)
        {
                try
            {
                return (double.Parse(value));
            }
            catch(Exception ex)
            {
                throw new ExceptionSdk(String.Format("Cannot convert \"{0}\" to double",value),ex);
            }
        }

        public static int ParseInt(string value)
        {
                try
            {
                return (int.Parse(value));
            }
            catch(Exception ex)
            {
                throw new ExceptionSdk(String.Format("Cannot convert \"{0}\" to int", value), ex);
            }
        }

        


        /// <summary>
        /// Linear search that returns the first argument whose key matches exactly, case included,
        /// or null.
        /// </summary>
        public static IArg ParseArg(string key,IArg[] args)
        {
            foreach(IArg arg in args)
            {
                if (arg.Key == key) return arg;
            }
            return null;
        }

        /// <summary>
        /// A null default marks the key as required: it is absent, so MissingFieldException is
        /// thrown. A found argument returns its Value whatever its Type.
        /// </summary>
        public static string ParseString(string key,string defaultValue, IArg[] args)
        {
            IArg a;
            a = ParseArg(key,args);
            if (a == null && defaultValue == null) throw new MissingFieldException(key);
            if (a == null) return defaultValue;
            return a.Value;
        }

        /// <summary>
        /// An absent key, or one whose Type is not Int, gives the default; the value is parsed only
        /// when tagged Int. For example, an Int argument "x" with default 5 fails to parse and
        /// returns 5.
        /// </summary>
        public static int ParseInt(string key,int? defaultValue, IArg[] args)
        {
            IArg a;
            a = ParseArg(key, args);
            if (a == null && !defaultValue.HasValue) throw new MissingFieldException(key);
            if (a == null || a.Type != ArgType.Int) return defaultValue.Value;
            
            try
            {
                return ParseInt(a.Value);
            }
            catch(Exception ex)
            {
                // Without a default, the parse failure is passed on to the caller.
                if (!defaultValue.HasValue) throw ex;
            }
            return defaultValue.Value;
        }
        /// <summary>
        /// Mirrors the int overload: only arguments tagged Double are parsed, and a default
        /// replaces a missing, mistyped or unparsable value.
        /// </summary>
        public static double ParseDouble(string key, double? defaultValue, IArg[] args)
        {
            IArg a;
            a = ParseArg(key, args);
            if (a == null && !defaultValue.HasValue) throw new MissingFieldException(key);
            if (a == null || a.Type != ArgType.Double) return defaultValue.Value;
            
            try
            {
                return ParseDouble(a.Value);
            }
            catch (Exception ex)
            {
                if (!defaultValue.HasValue) throw ex;
            }
            return defaultValue.Value;
        }

        /// <summary>
        /// Returns null for a missing key, a Type other than FileInfo, or a value the FileInfo
        /// constructor rejects; the file need not exist.
        /// </summary>
        public static FileInfo ParseFileInfo(string key, IArg[] args)
        {
            IArg a;
            
            a = ParseArg(key, args);
            if (a == null || a.Type != ArgType.FileInfo) return null;
            
            try
            {
                return new FileInfo(a.Value);
            }
            catch (Exception)
            {
                
            }
            return null;
        }


        /// <summary>
        /// Same rules as ParseFileInfo, for arguments tagged DirectoryInfo.
        /// </summary>
        public static DirectoryInfo ParseDirectoryInfo(string key, IArg[] args)
        {
            IArg a;
            a = ParseArg(key, args);
            if (a == null || a.Type != ArgType.DirectoryInfo) return null;
            
            try
            {
                return new DirectoryInfo(a.Value);
            }
            catch (Exception)
            {
                
            }
            return null;
        }
        public static string BuildInfo(Version ver)
        {
            DateTime built;
            // Treats Build as days and Revision as two-second units counted from the start of year
            // 2000 (year 1 plus 1999 years). For example, Build 10 and Revision 100 give ten days
            // and 200 seconds after that start.
            built = new DateTime(ver.Build * System.TimeSpan.TicksPerDay + ver.Revision * System.TimeSpan.TicksPerSecond * 2L).AddYears(1999);
            return String.Format("{0}, {1} ({2} {3} GMT)", "DEVELOPMENT", ver.ToString(), built.ToLongDateString(), built.ToLongTimeString());
        }
    }
}
