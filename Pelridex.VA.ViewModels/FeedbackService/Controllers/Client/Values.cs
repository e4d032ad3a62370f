/*
 * Wraps create, read, update and delete calls on the api/Values endpoints over a caller-supplied
 * HttpClient. Ids go into the path and string values are sent as JSON bodies. Every response is
 * checked by EnsureSuccessStatusCodeEx, which throws WebApiRequestException on a non-success
 * status. Reads either decode a JSON string array or return one item's raw body text, with null
 * for 204 No Content.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Pelridex.Net.Http;

namespace Pelridex.VA.FeedbackService.Controllers.Client
{
	/// <summary>
	///A class to access the api at path api/Values
	/// </summary>
	public class Values
	{
		public Values(HttpClient client, JsonSerializerSettings jsonSerializerSettings = null)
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


		public async System.Threading.Tasks.Task DeleteAsync(int id)
		{
			// The id is appended to the path, so id 42 targets api/Values/42.
			var requestUrl = "api/Values/" + id.ToString();
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Delete, requestUrl))
			{
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					// Nothing is read from a successful response; the call only checks the status.
					responseMessage.EnsureSuccessStatusCodeEx();
					return;
				}
			}
		}


		public async System.Threading.Tasks.Task<string[]> GetAsync()
		{
			var requestUrl = "api/Values";
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUrl))
			{
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					responseMessage.EnsureSuccessStatusCodeEx();
					using (JsonReader reader = new JsonTextReader(new StreamReader(await responseMessage.Content.ReadAsStreamAsync())))
					{
						var serializer = JsonSerializer.Create(jsonSerializerSettings);
						// The whole list arrives as one JSON array and is decoded into a string
						// array.
						return serializer.Deserialize<String[]>(reader);
					}
				}
			}
		}


		public async System.Threading.Tasks.Task<string> GetAsync(int id)
		{
			var requestUrl = "api/Values/" + id.ToString();
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUrl))
			{
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					responseMessage.EnsureSuccessStatusCodeEx();
					// 204 is a success status and would pass the check above, so it is mapped to
					// null here; any other success returns the body text undecoded.
					if (responseMessage.StatusCode == HttpStatusCode.NoContent)
						return null;

					using (TextReader reader = new StreamReader(await responseMessage.Content.ReadAsStreamAsync()))
					{
						return reader.ReadToEnd();
					}
				}
			}
		}


		public async System.Threading.Tasks.Task PostAsync(string value)
		{
			var requestUrl = "api/Values";
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, requestUrl))
			{
				using (var requestWriter = new StringWriter())
				{
					var serializer = JsonSerializer.Create(jsonSerializerSettings);
					// The string is serialized as JSON, so the value abc travels as the quoted
					// text "abc" and null travels as null, matching the application/json content
					// type.
					serializer.Serialize(requestWriter, value);
					var content = new StringContent(requestWriter.ToString(), Encoding.UTF8, "application/json");
					httpRequestMessage.Content = content;
				}
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					responseMessage.EnsureSuccessStatusCodeEx();
					return;
				}
			}
		}


		public async System.Threading.Tasks.Task PutAsync(int id, string value)
		{
			// Works as PostAsync does, but sends the value with PUT to the id's path, so id 7
			// gives api/Values/7.
			var requestUrl = "api/Values/" + id.ToString();
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Put, requestUrl))
			{
				using (var requestWriter = new StringWriter())
				{
					var serializer = JsonSerializer.Create(jsonSerializerSettings);
					serializer.Serialize(requestWriter, value);
					var content = new StringContent(requestWriter.ToString(), Encoding.UTF8, "application/json");
					httpRequestMessage.Content = content;
				}
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					responseMessage.EnsureSuccessStatusCodeEx();
					return;
				}
			}
		}


	}
}
