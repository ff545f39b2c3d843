/*
 * Turns off the iOS keyboard manager's behavior while a RadChat control is on screen. Each of the
 * three hooks resolves the top-most visible view controller from the one it is given, then
 * searches that controller's view tree for a MauiView hosting a RadChat. When a chat is found, the
 * manager is skipped, layout adjustment is skipped when no responder can be found, and scrolling
 * the selected responder into view is disallowed. No state is kept, so every call walks the tree
 * again.
 */
using IQKeyboardManagerSwift;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using ObjCRuntime;
using UIKit;
using Telerik.Maui;
using Telerik.Maui.Controls;
using UIKit;

namespace STIGReviewerMAUI.Platforms.iOS;

public class KeyboardManagerSkipRule: IKeyboardManagerConditionalSkipRule
{
    public int Priority => 2;

    /// <summary>
    /// A null controller keeps the manager active; otherwise the manager is skipped exactly while a
    /// chat is visible.
    /// </summary>
    public bool ShouldSkipManager(IQKeyboardManager manager, UIViewController? viewController)
    {
        // Chat-only behavior
        if (viewController is not UIViewController vc)
            return false;

        return IsChatVisible(vc);
    }

    public bool ShouldSkipLayout(IQKeyboardManager manager, UIViewController? viewController)
    {
        // Layout is only skipped while a chat is visible; any other screen gets normal keyboard
        // layout.
        if (viewController is not UIViewController vc)
            return false;

        if (!IsChatVisible(vc))
            return false;

        // Skip when active responder is nil
        if (manager.KeyboardManager.KeyboardConfiguration.ShouldResignOnTouchOutside &&
            manager.KeyboardManager.ResponderManager.FindFirstResponder() == null)
        {
            return true;
        }

        // Reached when resign-on-touch is off or a first responder exists; the layout is still
        // skipped when no sibling text field responder is found.
        if (manager.KeyboardManager.KeyboardAdjustmentManager.TextFieldManager.SiblingTextFieldResponder() == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This hook's sense is the inverse of the skip hooks: true means allowed, so a null controller
    /// allows it and a visible chat forbids it.
    /// </summary>
    public bool ShouldAllowShowingOnScreenSelectedResponder(IQKeyboardManager manager, UIViewController? viewController)
    {
        if (viewController is not UIViewController vc)
            return true;
        // Only modify behavior if enabled and chat is visible
        return !IsChatVisible(vc);
    }

    private static bool IsChatVisible(UIViewController root)
    {
        // Walk the full visible controller tree (popups, dialogs, paged, nav, etc.)
        var topVc = GetTopMostViewController(root);
        if (topVc is null)
            return false;

        return FindRadChat(topVc.View) is not null;
    }

    /// <summary>
    /// Descends in a fixed order: presented controller first, then a navigation controller's
    /// visible child, a tab controller's selected child, and a split controller's last child. For
    /// example, a tab controller whose selected navigation controller shows a page returns that
    /// page, unless something is presented over it.
    /// </summary>
    private static UIViewController? GetTopMostViewController(UIViewController vc)
    {
        if (vc.PresentedViewController is UIViewController presented)
            return GetTopMostViewController(presented);

        if (vc is UINavigationController nav && nav.VisibleViewController != null)
            return GetTopMostViewController(nav.VisibleViewController);

        if (vc is UITabBarController tab && tab.SelectedViewController != null)
            return GetTopMostViewController(tab.SelectedViewController);

        if (vc is UISplitViewController split)
        {
            // A null or empty child list leaves next null, so the split controller itself is
            // returned.
            var next = split.ViewControllers?.LastOrDefault();
            if (next != null)
                return GetTopMostViewController(next);
        }

        return vc;
    }

    /// <summary>
    /// Depth-first, parent before children; the first match is returned and its subviews are not
    /// searched.
    /// </summary>
    private static UIView? FindRadChat(UIView? v)
    {
        switch (v)
        {
            case null:
                return null;
            case Microsoft.Maui.Platform.MauiView { View: RadChat }:
                return v;
        }

        // v is non-null here because the null case returned above.
        foreach (var child in v.Subviews)
        {
            var found = FindRadChat(child);
            if (found is not null)
                return found;
        }

        return null;
    }
}
