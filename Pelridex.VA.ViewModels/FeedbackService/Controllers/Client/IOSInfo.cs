/*
 * Reads device information for an iOS hardware identifier from the api/IOSInfo endpoints. Each
 * call builds a relative GET request and sends it through the stored HttpClient.
 * EnsureSuccessStatusCodeEx fails the call with WebApiRequestException on a non-success status.
 * The model lookup returns a ModelInfo decoded from JSON, the parameterless call returns the raw
 * body text, and the PPI call decodes a decimal. Only the first two return null on 204 No Content.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Pelridex.Net.Http;
using Pelridex.VA.iOS.Client;

namespace Pelridex.VA.FeedbackService.Controllers.Client
{
	/// <summary>
	///A class to access the api at path api/IOSInfo
	/// </summary>
	public class IOSInfo
	{
		public IOSInfo(HttpClient client, JsonSerializerSettings jsonSerializerSettings = null)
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


		public async System.Threading.Tasks.Task<ModelInfo> GetAsync(string hardwareId)
		{
			// A null hardwareId still sends the parameter, empty, as "modelInfo?hardwareId=".
			// Other values are percent-encoded, so "a b" becomes "a%20b".
			var requestUrl = "api/IOSInfo/modelInfo?hardwareId=" + (hardwareId == null ? "" : Uri.EscapeDataString(hardwareId));
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUrl))
			{
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					responseMessage.EnsureSuccessStatusCodeEx();
					// 204 counts as success, so it passes the check above and must be caught here
					// before an empty body reaches the deserializer.
					if (responseMessage.StatusCode == HttpStatusCode.NoContent)
						return null;

					using (JsonReader reader = new JsonTextReader(new StreamReader(await responseMessage.Content.ReadAsStreamAsync())))
					{
						var serializer = JsonSerializer.Create(jsonSerializerSettings);
						return serializer.Deserialize<ModelInfo>(reader);
					}
				}
			}
		}


		public async System.Threading.Tasks.Task<string> GetAsync()
		{
			var requestUrl = "api/IOSInfo";
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUrl))
			{
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					responseMessage.EnsureSuccessStatusCodeEx();
					if (responseMessage.StatusCode == HttpStatusCode.NoContent)
						return null;

					using (TextReader reader = new StreamReader(await responseMessage.Content.ReadAsStreamAsync()))
					{
						// The body is returned as it arrives, not JSON-decoded, so a JSON string
						// response keeps its quotes.
						return reader.ReadToEnd();
					}
				}
			}
		}


		public async System.Threading.Tasks.Task<decimal> GetPpiAsync(string hardwareId)
		{
			var requestUrl = "api/IOSInfo/ppi?hardwareId=" + (hardwareId == null ? "" : Uri.EscapeDataString(hardwareId));
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUrl))
			{
				using (var responseMessage = await client.SendAsync(httpRequestMessage))
				{
					// Unlike the other two calls there is no No Content branch; the body is always
					// parsed as a JSON decimal.
					responseMessage.EnsureSuccessStatusCodeEx();
					using (JsonReader reader = new JsonTextReader(new StreamReader(await responseMessage.Content.ReadAsStreamAsync())))
					{
						var serializer = JsonSerializer.Create(jsonSerializerSettings);
						return serializer.Deserialize<Decimal>(reader);
					}
				}
			}
		}


	}
}
