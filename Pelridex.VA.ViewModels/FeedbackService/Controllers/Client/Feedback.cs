/*
 * Posts a FeedbackMessage as JSON to the api/Feedback endpoint over a caller-supplied HttpClient
 * and returns nothing on success. The constructor keeps the client and optional serializer
 * settings. PostAsync builds the request, serializes the body and sends it.
 * EnsureSuccessStatusCodeEx turns any non-success status into a WebApiRequestException.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Pelridex.Net.Http;
using Pelridex.VA.FeedbackService.Client;

namespace Pelridex.VA.FeedbackService.Controllers.Client
{
	/// <summary>
	///A class to access the api at path api/Feedback
	/// </summary>
	public class Feedback
	{
		public Feedback(HttpClient client, JsonSerializerSettings jsonSerializerSettings = null)
		{
			if (client == null)
				throw new ArgumentNullException("client", "Null HttpClient.");
			// The request path is relative, so sending needs a BaseAddress to resolve it against;
			// checking here reports the problem at construction rather than on the first call.
			if (client.BaseAddress == null)
				throw new ArgumentNullException("client", "HttpClient has no BaseAddress");
			this.client = client;
			this.jsonSerializerSettings = jsonSerializerSettings;
		}

		private HttpClient client;

		private JsonSerializerSettings jsonSerializerSettings;


		public async System.Threading.Tasks.Task PostAsync(FeedbackMessage feedback)
		{
			var requestUrl = "api/Feedback";
			using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, requestUrl))
			{
				using (var requestWriter = new StringWriter())
				{
					var serializer = JsonSerializer.Create(jsonSerializerSettings);
					serializer.Serialize(requestWriter, feedback);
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
