/*
 * Tests the AI features end to end: LlmService's connect and disconnect against a local ChatServer
 * from LlmServer, AiPromptStore's built-in and user prompts, and AiSettingsViewModel's saving of
 * the connection and the editor preferences. Persistence is checked by building a fresh
 * AiPromptStore or LlmService and reading back what an earlier instance saved. The class is in the
 * "Ai" xUnit collection, so its tests do not run in parallel with the other tests in that
 * collection.
 */
using LlmServer;
using STIGreviewerMAUI.Models;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Ai;

/// <summary>The AI jobs: LlmService against the LlmServer stand-in, the prompt store, and the AI Settings page's view model.</summary>
[Collection("Ai")]
public class AiJobsTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so TestPlatform.Install runs before each test.
    /// </summary>
    public AiJobsTests() => TestPlatform.Install();

    /// <summary>
    /// Builds settings for the local provider at loopback on the given port, with the "/v1" path
    /// that the settings page test also uses.
    /// </summary>
    private static LlmConnectionSettings Local(int port) =>
        new() { Provider = LlmProvider.Local, Endpoint = $"http://127.0.0.1:{port}/v1", ModelId = "stand-in" };

    [Fact]
    public async Task A_server_that_does_not_answer_leaves_the_service_not_ready()
    {
        var llm = new LlmService();
        // No ChatServer is started on this port, so ConnectAsync returns false and the status text
        // reports the failed connection.
        Assert.False(await llm.ConnectAsync(Local(TestPlatform.FreePort())));
        Assert.False(llm.IsReady);
        Assert.StartsWith("Connection failed", llm.StatusText);
    }

    [Fact]
    public void Prompt_store_has_the_status_built_ins_and_keeps_user_prompts_across_starts()
    {
        var store = new AiPromptStore();
        Assert.All(new[] { "builtin-not-a-finding", "builtin-open-finding", "builtin-not-applicable" },
            id => Assert.True(store.FindById(id)!.IsBuiltIn));
        var mine = new AiPrompt { Name = "Mine", Template = "Say {VulnID}" };
        store.Save(mine);

        var next = new AiPromptStore();
        Assert.Equal("Say {VulnID}", next.FindById(mine.Id)!.Template);
        // The count of 4 is the three built-ins plus "Mine", so the store must hold no other user
        // prompt when the test starts.
        Assert.Equal(4, next.Prompts.Count);
        next.Delete(next.FindById(mine.Id)!);
        // A third store no longer finds the prompt, which shows that Delete removed it from the
        // saved prompts as well as from the list.
        Assert.Null(new AiPromptStore().FindById(mine.Id));
    }

    [Fact]
    public async Task Settings_page_saves_the_connection_and_the_editor_preferences_then_connects()
    {
        var port = TestPlatform.FreePort();
        using var server = ChatServer.Start(port);
        var llm = new LlmService();
        var vm = new AiSettingsViewModel(llm, new AiPromptStore())
        {
            Provider = LlmProvider.Local, Endpoint = $" http://127.0.0.1:{port}/v1 ", ModelId = "stand-in",
        };
        await vm.ConnectCommand.ExecuteAsync(null);
        Assert.True(vm.IsReady);
        Assert.True(llm.IsReady);
        // A new LlmService reads the settings back, which shows that ConnectCommand saved them
        // before connecting.
        Assert.Equal($"http://127.0.0.1:{port}/v1", new LlmService().LoadSettings().Endpoint);
        vm.DisconnectCommand.Execute(null);
        Assert.False(llm.IsReady || vm.IsReady);

        vm.OpenPrompt = vm.Prompts.Single(p => p.Id == "builtin-not-applicable");
        vm.AutoFillOnStatus = true;
        vm.BulkConcurrency = 20;
        Assert.Equal("builtin-not-applicable", Preferences.Get(EditChecklistViewModel.StatusOpenPromptKey, ""));
        Assert.True(Preferences.Get(EditChecklistViewModel.AutoFillOnStatusKey, false));
        // A BulkConcurrency of 20 is stored as 8, so the view model limits the value before saving
        // it.
        Assert.Equal(8, Preferences.Get(EditChecklistViewModel.BulkConcurrencyKey, 0));
    }

    [Fact]
    public void Saving_an_edited_built_in_prompt_adds_a_new_prompt_and_leaves_the_built_in()
    {
        var vm = new AiSettingsViewModel(new LlmService(), new AiPromptStore());
        vm.SelectedPrompt = vm.Prompts.Single(p => p.Id == "builtin-open-finding");
        var original = vm.PromptTemplate;
        vm.PromptTemplate = "Shorter: {Title}";
        vm.SavePromptCommand.Execute(null);

        var store = new AiPromptStore();
        Assert.Equal(original, store.FindById("builtin-open-finding")!.Template);
        // Single requires the edited copy to be the only user prompt, so saving an edited built-in
        // adds exactly one prompt.
        Assert.Equal("Shorter: {Title}", store.Prompts.Single(p => !p.IsBuiltIn).Template);
        // The new prompt is added at the end of the list and becomes the selection.
        Assert.Same(vm.SelectedPrompt, vm.Prompts.Last());
    }
}
