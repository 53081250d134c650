/*
 * Defines a serialisable exception type and turns instances into a string and back so they can
 * travel as text. BinaryFormatter output is stored as one char per byte, and the reverse maps each
 * char back to a byte before deserialising.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;

namespace OpenWeb.Sdk
{
	[Serializable]
	public class ExceptionEngine : Exception
	{
		public ExceptionEngine(string s) : base(s){}
		public ExceptionEngine(Exception e) : base("Exception Engine", e){}
		public ExceptionEngine() : base() {}
		public ExceptionEngine(SerializationInfo info, StreamingContext context) : base(info, context){}

        public static string Serialise(ExceptionEngine e)
        {
			MemoryStream memoryStream = new MemoryStream();
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Serialize(memoryStream, e);

            byte[] binary = memoryStream.ToArray();

            List<char> chars = new List<char>(binary.Length);
            foreach (int val in binary)
            {
                // Each byte from 0 to 255 becomes the char with the same code, so the string
                // length equals the byte count.
                chars.Add(Convert.ToChar(val));
            }

			return new string(chars.ToArray());
        }


        public static ExceptionEngine DeSerialise(string binaryCHars)
        {
			ExceptionEngine exceptionEngine;
			
            char[] chars = binaryCHars.ToCharArray();

            List<byte> bytes = new List<byte>(chars.Length);
            foreach (char character in chars)
            {
                // Convert.ToByte throws OverflowException for any char above 255, so only strings
                // made by Serialise convert back.
                bytes.Add(Convert.ToByte(character));
            }

            using (MemoryStream memoryStream = new MemoryStream(bytes.ToArray()))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                
                // If the stream holds some other type, this cast throws InvalidCastException.
                exceptionEngine = (ExceptionEngine)binaryFormatter.Deserialize(memoryStream);
            }

            return (ExceptionEngine)exceptionEngine;
        }
	}
}
