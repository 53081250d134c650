/*
 * Defines the SDK exception type, with helpers that turn it into a string and back and that report
 * a chain of exceptions. Serialise and DeSerialise use the same one-char-per-byte mapping of
 * BinaryFormatter output, so a string from one can be read by the other. Info follows the
 * InnerException links into a stack, and Log and InfoCombined both read that stack starting with
 * the innermost exception.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace OpenWeb.Sdk
{
    [Serializable]
    public class ExceptionSdk : Exception
    {
        public ExceptionSdk()
        {}

        public ExceptionSdk(string message)
            : base(message) { }

        public ExceptionSdk(string message, Exception inner)
            : base(message, inner) { }

        public ExceptionSdk(SerializationInfo info, StreamingContext context) 
            : base(info, context) { }

        public static string Serialise(ExceptionSdk e)
        {
        	MemoryStream memoryStream = new MemoryStream();
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Serialize(memoryStream, e);

            byte[] binary = memoryStream.ToArray();

            List<char> chars = new List<char>(binary.Length);
            foreach (byte character in binary)
            {
                // Each byte keeps its code as a char from 0 to 255; DeSerialise depends on this.
                chars.Add(System.Convert.ToChar(character));
            }

            return new string(chars.ToArray());
        }
        
        public static ExceptionSdk DeSerialise(string binaryCHars)
        {
            char[] chars = binaryCHars.ToCharArray();

            List<byte> bytes = new List<byte>(chars.Length);
            foreach (char character in chars)
            {
                // A char above 255 makes Convert.ToByte throw OverflowException.
                bytes.Add(System.Convert.ToByte(character));
            }

            using (MemoryStream memoryStream = new MemoryStream(bytes.ToArray()))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                
                return (ExceptionSdk)binaryFormatter.Deserialize(memoryStream);
            }
        }

        public static void Log(Exception e, ILogger iLogger)
        {
            foreach(string element in Info(e))
            {
                iLogger.Log(ELogSeverity.Error, element);
            }
        }

        public static string InfoCombined(Exception e)
        {
            int level = -1;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (string element in Info(e))
            {
                // Entries are joined with no separator, and Level 0 is the innermost exception; an
                // outer exception wrapping one inner gives Level 0 for the inner and Level 1 for
                // the outer.
                builder.AppendFormat("Level {0}: {1}", ++level, element);
            }
            return builder.ToString();
        }

        public static Stack<string> Info(Exception e)
        {
            Stack<string> stack = new Stack<string>();
            // The outer exception is pushed first, so the innermost one ends up on top and
            // enumeration starts from it.
            stack.Push(InfoSingle(e));
            while (e.InnerException != null)
            {
                e = e.InnerException;
                stack.Push(InfoSingle(e));
            }

            return stack;
        }

        private static string InfoSingle(Exception e)
        {
            string targetSite = "targetSite unknown";
            string stackTrace = "stackTrace unknown";

            // TargetSite and StackTrace can be null for an exception that was never thrown; the
            // empty catches then keep the "unknown" defaults.
            try { targetSite = e.TargetSite.ToString(); }
            catch (Exception) { }

            try { stackTrace = e.StackTrace.ToString(); }
            catch (Exception) { }

            return string.Format("Exception:\n    {0}\n  Source:\n    \"{1}\"\n  Target:\n    {2}\n  Stack:\n{3}",
                e.Message, e.Source, targetSite, stackTrace);
        }
    }
}
