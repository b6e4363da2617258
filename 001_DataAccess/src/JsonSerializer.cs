/*
 * Wraps Newtonsoft.Json for outgoing bodies and replies. Any parse failure logs the raw text
 * through TransactionManager and is then rethrown.
 */
namespace DataAccess
{
    using Newtonsoft.Json;

    public static class JsonSerializer
    {
        public static string Serialize(object obj)
        {
            // Dates are written in the Microsoft "\/Date(milliseconds)\/" form rather than ISO
            // 8601.
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat });
        }

        public static T ParseJSON<T>(string jsonString)
        {
            try
            {
                // Surround types that don't have quotes with double quotes
                if ((typeof(T) == typeof(string) || typeof(T) == typeof(System.Guid)) && !jsonString.Contains("\""))
                {
                    // A bare value such as abc becomes "abc", so Newtonsoft reads it as a JSON
                    // string; input holding any quote is left as it is.
                    jsonString = '\"' + jsonString + '\"';
                }

                return JsonConvert.DeserializeObject<T>(jsonString);
            }
            catch
            {
                TransactionManager.LogError("Error deserializing JSON: " + jsonString);
                throw;
            }
        }

        public static T ParseJSON<T>(string jsonString, string typeName)
        {
            // Picks the member named typeName, e.g. "GetAccountsResult" from
            // {"GetAccountsResult":...}, and parses its text with the overload above. A string
            // member's text comes back without quotes, which that overload adds again.
            try
            {
                // This will throw an exception if the node type we want doesn't exist
                return JsonSerializer.ParseJSON<T>(System.Text.Json.Nodes.JsonNode.Parse(jsonString)[typeName].ToString());
            }
            catch
            {
                TransactionManager.LogError("Error deserializing JSON: " + jsonString);
                throw;
            }
        }

        public static T DeserializeAnonymous<T>(string json, T obj)
        {
            // obj only supplies the anonymous type's shape; its values are not used.
            return JsonConvert.DeserializeAnonymousType(json, obj);
        }
    }
}
