/*
 * Repairs a cache file's JSON array when its tail was cut off partway through an object, then
 * parses the result with Json.NET so that text which is still invalid throws.
 */
using System;
using Newtonsoft.Json;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
	public class JsonValidator : IJsonValidator
	{
		public string Validate(string json)
		{
			json = json.Trim();
			if(!json.EndsWith("]"))
			{
				// Example: '[{"a":1},{"b":' has two '{' and one '}', so everything from the last
				// '{' is cut, leaving '[{"a":1},'. The comma is trimmed and ']' appended, giving
				// '[{"a":1}]'.
				while(json.Length > 0 && !CurlyBracesMatch(json))
				{
					json = RemoveJsonObject(json);
				}
				json = json.TrimEnd().TrimEnd(',').TrimEnd() + "]";
			}
			// The parsed value is discarded; the call only throws when the repaired text is still
			// not valid JSON.
			JsonConvert.DeserializeObject(json);
			return json;
		}

		private bool CurlyBracesMatch(string json)
		{
			int openingCurlyCount = 0;
			int closingCurlyCount = 0;
			foreach(char c in json)
			{
				switch(c)
				{
					case '{':
						++openingCurlyCount;
						break;

					case '}':
						++closingCurlyCount;
						break;
				}
			}

			return openingCurlyCount == closingCurlyCount;
		}

		private static string RemoveJsonObject(string json)
		{
			int openingCurlPosition = json.LastIndexOf('{');
			if(openingCurlPosition != -1)
				return json.Substring(0, openingCurlPosition);
			else
				return json;
		}
	}
}
