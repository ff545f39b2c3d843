namespace STIGreviewerMAUI.Services;

/// <summary>
/// App-wide navigation service, registered at start-up. It has no members: the shell's flyout does
/// the navigating.
/// </summary>
public interface INavigationService
{
}

public sealed class NavigationService : INavigationService
{
}
