namespace STIGreviewerMAUI.Services;

/// <summary>
/// App-wide navigation service. Registered at start-up; no page calls it yet, so it has no members
/// until one does (the shell's flyout does the navigating).
/// </summary>
public interface INavigationService
{
}

public sealed class NavigationService : INavigationService
{
}
