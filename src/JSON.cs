using FullSerializer;
using System;

/// <summary>
/// Uses one shared FullSerializer instance for every call.
/// </summary>
public static class JSON
{
	private static readonly fsSerializer _serializer = new fsSerializer ();

	public static string Serialize (Type type, object value)
	{
		// serialize the data
		fsData data;
		// AssertSuccess throws if serialization reports a failure.
		_serializer.TrySerialize (type, value, out data).AssertSuccess ();

		// emit the data via JSON
		return fsJsonPrinter.CompressedJson (data);
	}

	public static object Deserialize (Type type, string serializedState)
	{
		// step 1: parse the JSON data
		fsData data = fsJsonParser.Parse (serializedState);

		// step 2: deserialize the data
		object deserialized = null;
		// This throws on failure, so a null return means the JSON held null.
		_serializer.TryDeserialize (data, type, ref deserialized).AssertSuccess ();

		return deserialized;
	}
}
