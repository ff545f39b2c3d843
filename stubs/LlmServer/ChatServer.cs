// Stand-in (stubs/LlmServer): answers POST .../chat/completions (OpenAI and Azure OpenAI paths) with a
// chat.completion whose text is built from the prompt: its first lines, shortened, and a count of the rest.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace LlmServer;

/// <summary>An HttpListener on 127.0.0.1 serving OpenAI-style chat completions until disposed.</summary>
public sealed class ChatServer : IDisposable
{
    private readonly HttpListener _listener = new();

    private ChatServer(int port)
    {
        Address = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Address);
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    public string Address { get; }

    public static ChatServer Start(int port) => new(port);

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(ctx));
        }
    }

    private static void Answer(HttpListenerContext ctx)
    {
        var (status, body) = (404, (JsonNode)new JsonObject { ["error"] = new JsonObject { ["message"] = "Not found" } });
        try
        {
            if (ctx.Request.HttpMethod == "POST" && ctx.Request.Url!.AbsolutePath.EndsWith("/chat/completions"))
            {
                using var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8);
                var request = JsonNode.Parse(reader.ReadToEnd())!;
                // The prompt is the last user message; content is a string or a list of text parts.
                var content = request["messages"]!.AsArray().LastOrDefault(m => (string?)m!["role"] == "user")?["content"];
                var prompt = content is JsonArray parts
                    ? string.Join("\n", parts.Select(x => (string?)x!["text"]))
                    : (string?)content ?? "";
                var text = Summarize(prompt);
                (status, body) = (200, new JsonObject
                {
                    ["id"] = "chatcmpl-" + Guid.NewGuid().ToString("N"),
                    ["object"] = "chat.completion",
                    ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    ["model"] = (string?)request["model"] ?? "stand-in",
                    ["choices"] = new JsonArray(new JsonObject
                    {
                        ["index"] = 0,
                        ["message"] = new JsonObject { ["role"] = "assistant", ["content"] = text },
                        ["finish_reason"] = "stop",
                    }),
                    ["usage"] = new JsonObject
                    {
                        ["prompt_tokens"] = Words(prompt),
                        ["completion_tokens"] = Words(text),
                        ["total_tokens"] = Words(prompt) + Words(text),
                    },
                });
            }
        }
        catch (Exception ex) { (status, body) = (400, new JsonObject { ["error"] = new JsonObject { ["message"] = ex.Message } }); }
        var bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }

    /// <summary>
    /// "Summary of N lines: first; second; third (and K more)." Each of the first three non-empty
    /// lines is cut at 80 characters.
    /// </summary>
    public static string Summarize(string prompt)
    {
        var lines = prompt.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        if (lines.Count == 0) return "The prompt was empty.";
        var head = lines.Take(3).Select(l => l.Length > 80 ? l[..80] + "..." : l);
        var more = lines.Count > 3 ? $" (and {lines.Count - 3} more)" : "";
        return $"Summary of {lines.Count} line{(lines.Count == 1 ? "" : "s")}: {string.Join("; ", head)}{more}.";
    }

    private static int Words(string s) => s.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries).Length;

    public void Dispose() => _listener.Close();
}
