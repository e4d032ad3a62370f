/*
 * Uploads arrays of ScoresForView to the api/Scores endpoints and fetches results by Guid. Both
 * POST calls serialize the array as the JSON body, pass the name as an escaped query value and
 * decode a Guid from the JSON reply. They differ only in the details or linegraph path segment.
 * GetAsync returns the raw response instead of decoding it. Every call checks the status through
 * EnsureSuccessStatusCodeEx, which throws WebApiRequestException on failure.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Pelridex.Net.Http;
using Pelridex.VA.Models;

namespace Pelridex.VA.FeedbackService.Controllers.Client
{
	/// <summary>
	///A class to access the api at path api/Scores
	/// </summary>
	public class Scores
	{
		public Scores(HttpClient client, JsonSerializerSettings jsonSerializerSettings = null)
		{
			if (client == null)
				throw new ArgumentNullException("client", "Null HttpClient.");
			if (client.BaseAddress == null)
				throw new ArgumentNullException("client", "HttpClient has no BaseAddress");
			this.client = client;
			this.jsonSerializerSettings = jsonSerializerSettings;
		}

		private HttpClient client;

		private JsonSerializerSettings jsonSerializerSettings;


		public async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> GetAsync(Guid id)
		{
			// Guid.ToString() gives the hyphenated 36-character form, so the path reads
			// api/Scores/ followed by groups of 8-4-4-4-12 hex digits.
			var requestUrl = "api/Scores/" + id.ToString();
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUrl))
			{
				// The response is not in a using block because it is handed back to the caller,
				// who then owns it and must dispose it; only the request message is disposed here.
				var responseMessage = await client.SendAsync(httpRequestMessage);
				responseMessage.EnsureSuccessStatusCodeEx();
				return responseMessage;
			}
		}


		public async System.Threading.Tasks.Task<Guid> PostScoresDataForDetailsAsync(ScoresForView[] allScores, string name)
		{
			var requestUrl = "api/Scores/details?name=" + (name == null ? "" : Uri.EscapeDataString(name));
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, requestUrl))
			{
				using (var requestWriter = new StringWriter())
				{
					var serializer = JsonSerializer.Create(jsonSerializerSettings);
					// The array becomes a JSON array; a null array is written as the JSON literal
					// null.
					serializer.Serialize(requestWriter, allScores);
					var content = new StringContent(requestWriter.ToString(), Encoding.UTF8, "application/json");
					httpRequestMessage.Content = content;
				}
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					responseMessage.EnsureSuccessStatusCodeEx();
					using (JsonReader reader = new JsonTextReader(new StreamReader(await responseMessage.Content.ReadAsStreamAsync())))
					{
						var serializer = JsonSerializer.Create(jsonSerializerSettings);
						// The reply is read as a JSON string holding a Guid, which the serializer
						// converts to the Guid type.
						return serializer.Deserialize<Guid>(reader);
					}
				}
			}
		}


		public async System.Threading.Tasks.Task<Guid> PostScoresDataForLineGraphAsync(ScoresForView[] allScores, string name)
		{
			var requestUrl = "api/Scores/linegraph?name=" + (name == null ? "" : Uri.EscapeDataString(name));
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, requestUrl))
			{
				using (var requestWriter = new StringWriter())
				{
					var serializer = JsonSerializer.Create(jsonSerializerSettings);
					serializer.Serialize(requestWriter, allScores);
					var content = new StringContent(requestWriter.ToString(), Encoding.UTF8, "application/json");
					httpRequestMessage.Content = content;
				}
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					responseMessage.EnsureSuccessStatusCodeEx();
					using (JsonReader reader = new JsonTextReader(new StreamReader(await responseMessage.Content.ReadAsStreamAsync())))
					{
						var serializer = JsonSerializer.Create(jsonSerializerSettings);
						return serializer.Deserialize<Guid>(reader);
					}
				}
			}
		}


	}
}
