// Stand-in for SimpleJSON's JSON: parses JSON text (comments and trailing commas allowed) into a JSONNode tree.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return JSONNode.Empty;
            }
            using (JsonDocument doc = JsonDocument.Parse(text, Options))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }
    }
}
