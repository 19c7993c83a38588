// Stand-in for the company portal's REST layer: HTTP Basic credentials "tenant@operator:tenantPIN@operatorPIN"
// checked against the portal data, request bodies read as the app's DTO JSON, and every answer written as the
// app's envelope { "<Op>OKResponse": payload, "serverResponse": { Success, ReturnCode, Message } }.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Portal
{
    /// <summary>What an operation comes to: the payload (none for uploads) or a failure's return code, and a message.</summary>
    internal sealed record Outcome(JsonNode Payload, int ReturnCode, string Message)
    {
        public static Outcome Ok(JsonNode payload, string message) => new Outcome(payload, ReturnCodes.Success, message);
        public static Outcome Fail(int returnCode, string message) => new Outcome(null, returnCode, message);
    }

    internal static class Answers
    {
        /// <summary>HttpContext.Items key of the line the request log prints after the route.</summary>
        public const string LogKey = "portal.log";

        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>Answers a request without a body: checks the credentials, then lets <paramref name="handle"/>
        /// work for the operator they name.</summary>
        public static IResult Answer(HttpContext context, PortalStore store, string op, Func<JsonObject, Outcome> handle)
        {
            var operatorRecord = Authenticate(context, store);
            return Write(context, op, operatorRecord == null ? BadCredentials() : handle(operatorRecord));
        }

        /// <summary>Answers a request with a JSON body: checks the credentials, reads the body, then lets
        /// <paramref name="handle"/> work with both. Writes the answer itself (so the route can be a RequestDelegate).</summary>
        public static async Task AnswerWithBody(HttpContext context, PortalStore store, string op, Func<JsonObject, JsonNode, Outcome> handle)
        {
            var operatorRecord = Authenticate(context, store);
            Outcome outcome;
            if (operatorRecord == null)
                outcome = BadCredentials();
            else
            {
                try
                {
                    var body = await JsonNode.ParseAsync(context.Request.Body);
                    outcome = handle(operatorRecord, body);
                }
                catch (JsonException e)
                {
                    outcome = Outcome.Fail(ReturnCodes.InvalidRequest, "The body is not JSON: " + e.Message);
                }
                catch (InvalidOperationException e)
                {
                    // A field of another JSON kind than the DTO's (e.g. a key sent as a string).
                    outcome = Outcome.Fail(ReturnCodes.InvalidRequest, "The body does not match the DTO: " + e.Message);
                }
            }
            await Write(context, op, outcome).ExecuteAsync(context);
        }

        /// <summary>The images of an Image[] body, decoded; null (and the problem) when the body holds none or one
        /// is not base64.</summary>
        public static List<byte[]> ReadImages(JsonNode body, out string problem)
        {
            problem = null;
            if (body is not JsonArray array || array.Count == 0)
            {
                problem = "The body holds no images (an array of { \"ImageData\": base64 } is expected)";
                return null;
            }
            var images = new List<byte[]>();
            foreach (var item in array)
            {
                string data = (item as JsonObject)?["ImageData"] is JsonValue v && v.TryGetValue(out string s) ? s : null;
                if (string.IsNullOrWhiteSpace(data))
                {
                    problem = "An image has no ImageData";
                    return null;
                }
                try
                {
                    images.Add(Convert.FromBase64String(data));
                }
                catch (FormatException)
                {
                    problem = "An image's ImageData is not base64";
                    return null;
                }
            }
            return images;
        }

        static JsonObject Authenticate(HttpContext context, PortalStore store)
        {
            string header = context.Request.Headers.Authorization;
            context.Items[LogKey] = "(no credentials)";
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            string text;
            try
            {
                text = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = text.IndexOf(':');
            string user = colon < 0 ? text : text.Substring(0, colon);
            string password = colon < 0 ? "" : text.Substring(colon + 1);
            int userAt = user.IndexOf('@'), passwordAt = password.IndexOf('@');
            context.Items[LogKey] = "[" + user + "]";
            if (userAt < 0 || passwordAt < 0)
                return null;
            return store.FindOperator(user.Substring(0, userAt), password.Substring(0, passwordAt),
                                      user.Substring(userAt + 1), password.Substring(passwordAt + 1));
        }

        static Outcome BadCredentials() =>
            Outcome.Fail(ReturnCodes.InvalidCredentials, "Invalid credentials: unknown tenant or operator, or a wrong PIN");

        static IResult Write(HttpContext context, string op, Outcome outcome)
        {
            bool success = outcome.ReturnCode == ReturnCodes.Success;
            var envelope = new JsonObject();
            if (success && outcome.Payload != null)
                envelope[op + "OKResponse"] = outcome.Payload;
            envelope["serverResponse"] = new JsonObject
            {
                ["Success"] = success,
                ["ReturnCode"] = outcome.ReturnCode,
                ["Message"] = outcome.Message ?? ""
            };
            context.Items[LogKey] = context.Items[LogKey] + " " + outcome.ReturnCode + " " + outcome.Message;
            int status = outcome.ReturnCode switch
            {
                ReturnCodes.Success => StatusCodes.Status200OK,
                ReturnCodes.InvalidCredentials => StatusCodes.Status401Unauthorized,
                ReturnCodes.InvalidRequest => StatusCodes.Status400BadRequest,
                _ => StatusCodes.Status404NotFound
            };
            return Results.Text(envelope.ToJsonString(jsonOptions), "application/json", Encoding.UTF8, status);
        }
    }
}
