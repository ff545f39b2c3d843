using System.ClientModel;
using System.Text.Json;
using Azure.AI.OpenAI;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.AI;
using OpenAI;
using STIGreviewerMAUI.Models;
using VelriLio.Core.Messages;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// The AI chat connection. The provider, endpoint, key and model are <see cref="LlmConnectionSettings"/>
/// kept as JSON in Preferences; every change of <see cref="IsReady"/> is announced with an
/// <see cref="AiStateChangedMessage"/>.
/// </summary>
public class LlmService
{
    private const string SettingsKey = "LlmConnectionSettings";

    private IChatClient? _client;

    public bool IsReady => _client != null;

    /// <summary>What the last connect or disconnect came to, for the AI Settings page.</summary>
    public string StatusText { get; private set; } = "Not connected.";

    public LlmConnectionSettings LoadSettings()
    {
        var json = Preferences.Get(SettingsKey, string.Empty);
        return string.IsNullOrEmpty(json) ? new LlmConnectionSettings() : JsonSerializer.Deserialize<LlmConnectionSettings>(json) ?? new LlmConnectionSettings();
    }

    public void SaveSettings(LlmConnectionSettings settings) => Preferences.Set(SettingsKey, JsonSerializer.Serialize(settings));

    /// <summary>Connects with the saved settings; with none saved it stays not ready.</summary>
    public Task TryAutoConnectAsync() => ConnectAsync(LoadSettings());

    /// <summary>
    /// Builds the client for the provider and sends a short test prompt; ready only when it answers.
    /// Never throws: the outcome is in <see cref="IsReady"/> and <see cref="StatusText"/>.
    /// </summary>
    public async Task<bool> ConnectAsync(LlmConnectionSettings settings, CancellationToken ct = default)
    {
        SetClient(null);
        if (settings.Provider == LlmProvider.None || string.IsNullOrWhiteSpace(settings.ModelId))
        {
            StatusText = "No AI provider configured. Choose a provider and model in AI Settings.";
            return false;
        }
        try
        {
            var client = CreateClient(settings);
            await client.GetResponseAsync("Reply with OK.", cancellationToken: ct);
            StatusText = $"Connected to {settings.Provider} ({settings.ModelId}).";
            SetClient(client);
            return true;
        }
        catch (Exception ex)
        {
            StatusText = "Connection failed: " + ex.Message;
            return false;
        }
    }

    public void Disconnect()
    {
        SetClient(null);
        StatusText = "Disconnected.";
    }

    public async Task<string> SendPromptAsync(string prompt, CancellationToken ct = default)
    {
        var client = _client ?? throw new InvalidOperationException("AI is not connected. Open AI Settings to connect.");
        var response = await client.GetResponseAsync(prompt, cancellationToken: ct);
        return response.Text;
    }

    /// <summary>
    /// Azure OpenAI through Azure.AI.OpenAI; OpenAI and Local (any OpenAI-compatible server) through the
    /// OpenAI client with the endpoint given, wrapped by Microsoft.Extensions.AI.OpenAI.
    /// </summary>
    private static IChatClient CreateClient(LlmConnectionSettings s)
    {
        if (s.Provider == LlmProvider.AzureOpenAI)
            return new AzureOpenAIClient(new Uri(s.Endpoint), new ApiKeyCredential(s.ApiKey)).GetChatClient(s.ModelId).AsIChatClient();
        var options = new OpenAIClientOptions();
        if (!string.IsNullOrWhiteSpace(s.Endpoint)) options.Endpoint = new Uri(s.Endpoint);
        // A local server needs no key, but the client requires one.
        var key = s.Provider == LlmProvider.Local || string.IsNullOrEmpty(s.ApiKey) ? "local" : s.ApiKey;
        return new OpenAIClient(new ApiKeyCredential(key), options).GetChatClient(s.ModelId).AsIChatClient();
    }

    private void SetClient(IChatClient? client)
    {
        var wasReady = IsReady;
        _client = client;
        if (wasReady != IsReady) WeakReferenceMessenger.Default.Send(new AiStateChangedMessage());
    }
}
