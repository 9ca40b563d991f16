/*
 * Sends a batch synchronously over HTTP and resubmits what is left whenever the server answers 400
 * with a map of rejected indexes. On such a reply the rejected events are logged and removed, and
 * the smaller array is posted again. The loop ends when the array is empty, when any other status
 * (or no response) arrives, or when anything throws. Each round trip is logged with its count,
 * endpoint, status, body and exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using ZalriLio.Usage.Client.ULibs.TinyJsonDeser;
using ZalriLio.Usage.Client.UsageApiClient.HttpClient;
using ZalriLio.Usage.Client.UsageApiClient.Serializers;

namespace ZalriLio.Usage.Client.UsageApiClient
{
	internal class RetryingUsageApiClient : IUsageApiClient
	{
		private readonly IUsageLogger m_Logger;

		private readonly ISimpleHttpClient m_HttpClient;

		private readonly IUsageEventJsonSerializer m_Serializer;

		public RetryingUsageApiClient(IUsageEventJsonSerializer serializer, IUsageLogger logger, ISimpleHttpClient httpClient)
		{
			m_Serializer = serializer ?? throw new ArgumentNullException("serializer");
			m_Logger = logger ?? throw new ArgumentNullException("logger");
			m_HttpClient = httpClient ?? throw new ArgumentNullException("httpClient");
		}

		public void PostEvents(IEnumerable<UsageEvent> usageEvents)
		{
			UsageEvent[] usageEventsArray = usageEvents.ToArray();
			// Example: five events are sent and the server replies 400 with {"1":"...","3":"..."}.
			// Both are logged, events 0, 2 and 4 are resent, and a non-400 reply then nulls the
			// array. If every event is rejected, the array ends up empty and the loop stops.
			while (usageEventsArray != null && usageEventsArray.Any())
			{
				Exception ex = null;
				SimpleHttpResponse response = null;
				IDictionary<int, string> rejectedEvents = null;
				int num = usageEventsArray.Length;
				try
				{
					m_Logger.LogUsageEventsToBeSent(num, m_Serializer.ConvertToJson(usageEventsArray, true));
					response = PostEventsAndGetResponse(usageEventsArray);
					if (response?.StatusCode == HttpStatusCode.BadRequest)
					{
						rejectedEvents = ParseRejectedEventsWithReasons(response.Body);
						// Indexes refer to positions in the array just sent, so an out-of-range
						// index counts as a bad reply.
						if (rejectedEvents.Keys.Any((int index) => index < 0 || index >= usageEventsArray.Length))
						{
							throw new InvalidDataException("The usage server responded with rejected event indexes that don't match the submitted array of events");
						}
					}
					else
					{
						usageEventsArray = null;
					}
				}
				catch (Exception ex2)
				{
					rejectedEvents = null;
					usageEventsArray = null;
					ex = ex2;
				}
				finally
				{
					m_Logger.LogHttpRequest(num, m_HttpClient.EndPoint, response?.StatusCode, response?.Body, ex);
				}
				if (rejectedEvents != null && rejectedEvents.Any())
				{
					// Logging must come before filtering, because the rejected indexes are only
					// valid against the unfiltered array.
					LogRejectedEvents(rejectedEvents, usageEventsArray);
					usageEventsArray = usageEventsArray.Where((UsageEvent _, int index) => !rejectedEvents.Keys.Contains(index)).ToArray();
				}
			}
		}

		public bool WaitForAllEventsToBeSent(TimeSpan timeout)
		{
			// PostEvents only returns after its final request, so nothing is outstanding here.
			return true;
		}

		private SimpleHttpResponse PostEventsAndGetResponse(UsageEvent[] usageEvents)
		{
			string body = m_Serializer.ConvertToJson(usageEvents, false);
			return m_HttpClient.PostJson(body);
		}

		private IDictionary<int, string> ParseRejectedEventsWithReasons(string body)
		{
			// Only a JSON object whose every key parses as an int and every value is a string is
			// accepted. An empty object falls through to the throw.
			if (new JsonDeserializer().TryParseObject(body, out IDictionary<string, object> asDict) && asDict.All((KeyValuePair<string, object> item) => int.TryParse(item.Key, out int _) && item.Value is string))
			{
				Dictionary<int, string> result = asDict.ToDictionary((KeyValuePair<string, object> item) => int.Parse(item.Key), (KeyValuePair<string, object> item) => (string)item.Value);
				if (result.Any())
				{
					return result;
				}
			}
			throw new InvalidDataException("Unable to parse this 400 BadRequest as a map of rejected indexes and reasons. Response didn't contain any entries. Response body was '" + body + "'");
		}

		private void LogRejectedEvents(IDictionary<int, string> rejectedEvents, UsageEvent[] usageEventsArray)
		{
			foreach (KeyValuePair<int, string> rejectedEvent in rejectedEvents)
			{
				string json = m_Serializer.ConvertToJson(new UsageEvent[1]
				{
					usageEventsArray[rejectedEvent.Key]
				}, true);
				m_Logger.LogUsageEventRejected(usageEventsArray[rejectedEvent.Key].EventType, json, rejectedEvent.Value);
			}
		}

		public void Dispose()
		{
			m_HttpClient.Dispose();
		}
	}
}
