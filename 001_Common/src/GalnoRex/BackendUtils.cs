using System.Linq;
using System.Text;
using RestSharp;

namespace GalnoRex
{
	public static class BackendUtils
	{
		/// <summary>
		/// The request and what came back, for error reports, e.g.
		/// "POST http://host/api/commands/sword-external-unlock?swordId=3\nParameters: swordId=3\nStatus: 409 Conflict\nResponse: {...}".
		/// A request that got no answer shows the transport error instead of a response.
		/// </summary>
		public static string ToFormattedError(IRestResponse response)
		{
			var request = response.Request;
			var builder = new StringBuilder();

			builder.AppendFormat("{0} {1}", request.Method, response.ResponseUri != null ? response.ResponseUri.ToString() : request.Resource);

			var parameters = request.Parameters
				.Where(p => p.Type != ParameterType.HttpHeader)
				.Select(p => p.Name + "=" + p.Value);
			builder.AppendFormat("\nParameters: {0}", parameters.ToNiceString());

			if (response.ResponseStatus == ResponseStatus.Completed)
			{
				builder.AppendFormat("\nStatus: {0} {1}", (int)response.StatusCode, response.StatusDescription);
				builder.AppendFormat("\nResponse: {0}", response.Content);
			}
			else
			{
				builder.AppendFormat("\nStatus: {0}", response.ResponseStatus);
				builder.AppendFormat("\nError: {0}", response.ErrorMessage);
			}

			return builder.ToString();
		}
	}
}
