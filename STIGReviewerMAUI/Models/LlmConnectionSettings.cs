namespace STIGreviewerMAUI.Models;

/// <summary>Which LLM provider the user has configured in Settings.</summary>
public enum LlmProvider
{
    /// <summary>
    /// Default value, so a freshly created or unconfigured settings object selects no backend.
    /// </summary>
    None,
    /// <summary>Azure OpenAI (cloud) — uses Azure.AI.OpenAI SDK package.</summary>
    AzureOpenAI,
    /// <summary>OpenAI cloud service — uses Microsoft.Extensions.AI.OpenAI with a custom endpoint.</summary>
    OpenAI,
    /// <summary>Local LLM via AnythingLLM or any OpenAI-compatible API server (e.g. LM Studio, Ollama).</summary>
    Local,
}

/// <summary>
/// Holds the user's LLM provider preferences.
/// Persisted as JSON in Microsoft.Maui.Storage.Preferences.
/// </summary>
public class LlmConnectionSettings
{
    /// <summary>Which backend to use for inference.</summary>
    public LlmProvider Provider { get; set; } = LlmProvider.None;

    /// <summary>
    /// Cloud provider endpoint URL.
    /// • Azure OpenAI: https://{resource}.openai.azure.com/<br/>
    /// • OpenAI:       leave empty to use the default https://api.openai.com/v1
    /// </summary>
    public string Endpoint { get; set; } = string.Empty;

    /// <summary>API key for Azure OpenAI or OpenAI. Ignored for Local and None.</summary>
    public string ApiKey { get; set; } = string.Empty;

    /// <summary>
    /// Model / deployment name, e.g. "gpt-4o" (OpenAI / Azure deployment name) or "llama3.2-latest".<br/>
    /// No default — the user must supply this to match their account or locally loaded model.
    /// </summary>
    public string ModelId { get; set; } = string.Empty;
}
