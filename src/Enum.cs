/*
 * Parses a string into enum T, ignoring case. It rejects null, text that is blank after trimming,
 * and a non-enum T before calling System.Enum.Parse.
 */
using System;

public static class Enum<T> {
	public static T Parse(string value) {
		if(value == null)
			throw new ArgumentNullException("value");

		value = value.Trim();

		if(value.Length == 0)
			throw new ArgumentException("Must specify valid information for parsing in the string", "value");

		Type enumType = typeof(T);

		if(!enumType.IsEnum)
			throw new ArgumentException("Type provided must be an Enum", "T");

		return (T)System.Enum.Parse(enumType, value, true);
	}
}
