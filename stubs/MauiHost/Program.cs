// Stand-in for the host's part of starting the app (on Android, MAUI's MauiApplication calling
// MauiProgram.CreateMauiApp()): creates the app, says which page is its MainPage, and keeps it running
// until Enter or the end of standard input.
using Microsoft.Maui.Controls;
using Tone.UI.MAUI;

MauiProgram.CreateMauiApp();

var app = Application.Current;
Console.WriteLine($"{app.GetType().FullName} started; MainPage: {app.MainPage?.GetType().FullName}");
Console.WriteLine("Press Enter to quit.");
Console.ReadLine();
