/*
 * Starts the app on Apple platforms: Main hands control to UIKit with AppDelegate as the delegate
 * class, and UIKit then calls CreateMauiApp to build the MAUI app.
 */
using Foundation;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using ObjCRuntime;
using UIKit;

namespace STIGreviewerMAUI;

[Register("AppDelegate")]
public class AppDelegate : MauiUIApplicationDelegate
{
	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}

public class Program
{
	static void Main(string[] args)
	{
		UIApplication.Main(args, null, typeof(AppDelegate));
	}
}

/// <summary>
/// Register exposes this scene delegate to the Objective-C runtime under this name.
/// </summary>
[Register ("SceneDelegate")]
public class SceneDelegate : global::Microsoft.Maui.MauiUISceneDelegate {
	public SceneDelegate () : base ()
	{
	}
}
