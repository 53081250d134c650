/*
 * Holds a key and value with a read-only flag and a description, all fixed at construction, and
 * gives arguments value equality: two arguments built from the same four fields compare equal.
 */
using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A key and value that configures a component or a data operation.
	/// </summary>
	[Serializable]
	public class Argument : IArgument
	{
		private string _key;
		private string _value;
		private bool _readOnly;
		private string _description;

		public Argument(string key, string value, bool readOnly, string description)
		{
			_key = key;
			_value = value;
			_readOnly = readOnly;
			_description = description;
		}

		public string Key { get { return _key; } }

		public string Value { get { return _value; } }

		public bool ReadOnly { get { return _readOnly; } }

		public string Description { get { return _description; } }

		public override bool Equals(object obj)
		{
			Argument argument = obj as Argument;
			// Equal only when all four fields match; string == compares content, so two null keys
			// count as equal, and a subclass instance can match too.
			return argument != null && argument._key == _key && argument._value == _value
				&& argument._readOnly == _readOnly && argument._description == _description;
		}

		public override int GetHashCode()
		{
			// Hashes only key and value, with 0 for a null field. Arguments that are equal share
			// key and value, so their hashes match.
			return (_key == null ? 0 : _key.GetHashCode()) ^ (_value == null ? 0 : _value.GetHashCode());
		}
	}
}
