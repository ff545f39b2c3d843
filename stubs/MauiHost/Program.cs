// Platform stand-in (stubs/MauiHost): the program's start on plain net10.0. MAUI has no Linux platform, so
// this console program plays the platform's part (on Mac Catalyst, Program.cs with UIKit does it).
// Run: dotnet run --project stubs/MauiHost [< steps.txt]
using MauiHost;

var host = MauiHostPlatform.Install(Console.In, Console.Out);
return host.Run(STIGreviewerMAUI.MauiProgram.CreateMauiApp());
