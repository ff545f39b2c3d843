using STIGreviewerMAUI.Views;

namespace STIGreviewerMAUI;

/// <summary>
/// The app's shell: a flyout with the app's pages (the title bar's gear opens it). Each page is
/// resolved from DI when first shown, with the lifetime MauiProgram registers.
/// </summary>
public class AppShell : Shell
{
    public AppShell(IServiceProvider services)
    {
        FlyoutBehavior = FlyoutBehavior.Flyout;
        Add<ChecklistsPage>("Checklists");
        Add<STIGLibraryPage>("STIG Library");
        Add<STIGRevisionsPage>("STIG Revisions");
        Add<ReferenceFilesPage>("Reference Files");
        Add<BusinessRulesPage>("Business Rules");
        Add<ThemeSettingsPage>("Theme Settings");
        Add<AiSettingsPage>("AI Settings");

        void Add<TPage>(string title) where TPage : Page =>
            Items.Add(new FlyoutItem
            {
                Title = title,
                Items =
                {
                    new ShellContent
                    {
                        Title = title,
                        Route = typeof(TPage).Name,
                        ContentTemplate = new DataTemplate(() => services.GetRequiredService<TPage>()),
                    },
                },
            });
    }
}
