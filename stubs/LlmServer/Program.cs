// Stand-in (stubs/LlmServer): a small OpenAI-compatible chat server on 127.0.0.1 for the app's AI jobs,
// since no real model service can be reached here. It is no language model: it answers each
// chat-completions call with a short summary computed from the lines of the prompt it receives.
// Usage: dotnet run --project stubs/LlmServer -- <port>    (then point the app's Local provider at
// http://127.0.0.1:<port>/v1 with any model name)
using LlmServer;

var port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 5272;
using var server = ChatServer.Start(port);
Console.WriteLine($"LlmServer stand-in listening on {server.Address} (Ctrl+C to stop)");
var stop = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.TrySetResult(); };
await stop.Task;
