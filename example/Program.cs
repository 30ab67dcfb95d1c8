// The start: does the phone platform's part on the stand-in host (stubs/Host), starts the app,
// waits for the home page and prints the page as text. Lines typed on standard input then act as
// the user: "tap TEXT" (spaces at its ends ignored; a picture by its name or address: "tap (name)"),
// "type PLACEHOLDER = TEXT", "answer yes|no", "back"; an empty line or the end of input quits.
// After each line the page is printed once the work that line started has ended: no request to
// the shop in flight and the main loop idle.
using System;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Threading;
using NorvoNo;
using NorvoNo.Host;
using NorvoNo.ViewModels;
using NorvoNo.Views;
using Xamarin.Forms;

using var requests = new RequestsInFlight();
PhoneHost.Init();
var app = new App();
PhoneHost.Start(app);
PhoneHost.Pump(() => PhoneHost.CurrentPage is MainPageView page && !((MainPageViewModel)page.BindingContext).IsBusy);
PhoneHost.RunUntilIdle();
Show();

string line;
while (!string.IsNullOrWhiteSpace(line = Console.ReadLine()))
{
    var command = line.Trim().Split(' ', 2);
    var argument = command.Length > 1 ? command[1] : string.Empty;
    try
    {
        switch (command[0])
        {
            case "tap":
                PhoneHost.TapText(argument);
                break;
            case "type":
                var parts = argument.Split('=', 2);
                var text = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                PhoneHost.Enter(PhoneHost.Find<InputView>(v => v.Placeholder == parts[0].Trim()), text);
                break;
            case "answer":
                PhoneHost.AlertAnswer = argument == "yes";
                break;
            case "back":
                PhoneHost.CurrentPage.Navigation.PopAsync();
                break;
            default:
                Console.WriteLine("Commands: tap TEXT, type PLACEHOLDER = TEXT, answer yes|no, back");
                continue;
        }
        PhoneHost.Pump(() => requests.Count == 0 && PhoneHost.Loop.IsIdle);
    }
    catch (Exception exception)
    {
        Console.WriteLine($"! {exception.Message}");
    }
    Show();
}

static void Show()
{
    foreach (var alert in PhoneHost.Alerts)
    {
        Console.WriteLine($"Alert: {alert}");
    }
    PhoneHost.ClearAlerts();
    Console.WriteLine($"== {PhoneHost.CurrentPage.GetType().Name}");
    Console.WriteLine(PhoneHost.Describe());
}

// Counts the HTTP requests of this process that have started and not yet ended (the response read
// to its end, or failed), from the runtime's own HTTP events.
sealed class RequestsInFlight : EventListener
{
    private int _count;

    public int Count => Volatile.Read(ref _count);

    protected override void OnEventSourceCreated(EventSource eventSource)
    {
        if (eventSource.Name == "System.Net.Http")
        {
            EnableEvents(eventSource, EventLevel.Informational);
        }
    }

    protected override void OnEventWritten(EventWrittenEventArgs eventData)
    {
        switch (eventData.EventName)
        {
            case "RequestStart":
                Interlocked.Increment(ref _count);
                break;
            case "RequestStop":
                Interlocked.Decrement(ref _count);
                break;
        }
    }
}
