using CommunityToolkit.Mvvm.Messaging;
using LlmServer;
using STIGreviewerMAUI.Models;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Ai;

/// <summary>The AI jobs: LlmService against the LlmServer stand-in, the prompt store, and the AI Settings page's view model.</summary>
[Collection("Ai")]
public class AiJobsTests
{
    public AiJobsTests() => TestPlatform.Install();

    private static LlmConnectionSettings Local(int port) =>
        new() { Provider = LlmProvider.Local, Endpoint = $"http://127.0.0.1:{port}/v1", ModelId = "stand-in" };

    [Fact]
    public async Task Connecting_to_a_local_server_sends_rendered_prompts_and_announces_the_state()
    {
        var port = TestPlatform.FreePort();
        using var server = ChatServer.Start(port);
        var llm = new LlmService();
        var changes = 0;
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<object, AiStateChangedMessage>(recipient, (_, _) => changes++);
        try
        {
            Assert.True(await llm.ConnectAsync(Local(port)));
            Assert.True(llm.IsReady);
            Assert.Equal(1, changes);

            // The editor's path: a built-in prompt rendered for a finding, then sent.
            var item = new GridItemModel { VulnID = "V-2001", Title = "Passwords must be 15 characters", Check = "grep minlen" };
            var prompt = new AiPromptStore().FindById("builtin-open-finding")!;
            var answer = await llm.SendPromptAsync(AiPromptRenderer.Render(prompt.Template, item));
            Assert.StartsWith("Summary of ", answer);
            Assert.Contains("Passwords must be 15 characters", answer);

            llm.Disconnect();
            Assert.False(llm.IsReady);
            Assert.Equal(2, changes);
        }
        finally { WeakReferenceMessenger.Default.UnregisterAll(recipient); }
    }

    [Fact]
    public async Task With_no_provider_configured_the_service_says_so_and_is_not_ready()
    {
        var llm = new LlmService();
        await llm.TryAutoConnectAsync();
        Assert.False(llm.IsReady);
        Assert.Contains("No AI provider configured", llm.StatusText);
        await Assert.ThrowsAsync<InvalidOperationException>(() => llm.SendPromptAsync("hi"));
    }

    [Fact]
    public async Task A_server_that_does_not_answer_leaves_the_service_not_ready()
    {
        var llm = new LlmService();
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
        Assert.Equal(4, next.Prompts.Count);
        next.Delete(next.FindById(mine.Id)!);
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
        Assert.Equal($"http://127.0.0.1:{port}/v1", new LlmService().LoadSettings().Endpoint);

        vm.OpenPrompt = vm.Prompts.Single(p => p.Id == "builtin-not-applicable");
        vm.AutoFillOnStatus = true;
        vm.BulkConcurrency = 20;
        Assert.Equal("builtin-not-applicable", Preferences.Get(EditChecklistViewModel.StatusOpenPromptKey, ""));
        Assert.True(Preferences.Get(EditChecklistViewModel.AutoFillOnStatusKey, false));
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
        Assert.Equal("Shorter: {Title}", store.Prompts.Single(p => !p.IsBuiltIn).Template);
        Assert.Same(vm.SelectedPrompt, vm.Prompts.Last());
    }
}
