using System;
using System.Collections;
using System.Collections.Generic;

namespace PolyXXJSON {
    public static class MiniJsonExtensions
    {
        /// <summary>
        /// Converts the {@link Hashtable} to its JSON {@link String} representation.
        /// </summary>
        /// <returns>A JSON {@link String} representing this {@link Hashtable}.</returns>
        public static string toJson (this Hashtable obj)
        {
            // The Hashtable and the string dictionary overloads both go through the same encoder.
            // Only the parameter type differs.
            return MiniJSON.jsonEncode(obj);
        }

		public static string toJson (this Dictionary<string,string> obj)
		{
			return MiniJSON.jsonEncode(obj);
		}
        /// <summary>
        /// Instantiates a new {@link IList} object with the supplied JSON {@link String} representation.
        /// If unable to convert, will return a null object.
        /// </summary>
        /// <returns>A new {@link IList} object with supplied JSON {@link String} representation, or null if unable to convert.</returns>
        /// <param name="json">The JSON {@link String} representation of the {@link IList} object to create.</param>
        public static ArrayList arrayListFromJson (this string json)
        {
            // The `as` cast yields null whenever the decoded value is not an ArrayList, such as a
            // JSON object or a bare scalar. Callers must check for null.
            return MiniJSON.jsonDecode(json) as ArrayList;
        }

        /// <summary>
        /// Instantiates a new {@link Hashtable} with the supplied JSON {@link String} representation
        /// using {@link System.Collections.Hashtable}.
        /// </summary>
        /// <returns>A new {@link IDictionary} object with supplied JSON {@link String} representation.</returns>
        /// <param name="json">The JSON {@link String} representation of the {@link Hashtable} object to create.</param>
        public static Hashtable hashtableFromJson (this string json)
        {
            // Anything that does not decode to a Hashtable comes back as null instead of throwing.
            return MiniJSON.jsonDecode(json) as Hashtable;
        }
		
	}

}
