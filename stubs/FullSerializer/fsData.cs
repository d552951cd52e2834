// Stand-in for FullSerializer's fsData, fsResult, fsJsonParser and fsJsonPrinter, written for this project (JSON held as Newtonsoft.Json tokens).
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    /// <summary>
    /// A parsed or serialized JSON value.
    /// </summary>
    public sealed class fsData
    {
        internal readonly JToken Token;

        internal fsData(JToken token)
        {
            Token = token ?? JValue.CreateNull();
        }
    }

    /// <summary>
    /// Outcome of a serializer call: success, or the failure with the exception that caused it.
    /// </summary>
    public struct fsResult
    {
        private readonly Exception failure;

        private fsResult(Exception failure)
        {
            this.failure = failure;
        }

        internal static fsResult Success
        {
            get { return new fsResult(null); }
        }

        internal static fsResult Fail(Exception failure)
        {
            return new fsResult(failure);
        }

        /// <summary>
        /// Throws when the call failed; the original exception is the inner exception.
        /// </summary>
        public void AssertSuccess()
        {
            if (failure != null)
            {
                throw new Exception("FullSerializer: " + failure.Message, failure);
            }
        }
    }

    public static class fsJsonParser
    {
        /// <summary>
        /// Parses one JSON value; throws on malformed input. Strings that look like dates stay strings.
        /// </summary>
        public static fsData Parse(string input)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(input)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                JToken token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                    {
                        throw new JsonReaderException("Unexpected content after the JSON value.");
                    }
                }
                return new fsData(token);
            }
        }
    }

    public static class fsJsonPrinter
    {
        /// <summary>
        /// The JSON text without any whitespace.
        /// </summary>
        public static string CompressedJson(fsData data)
        {
            return data.Token.ToString(Formatting.None);
        }
    }
}
