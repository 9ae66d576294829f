/*
 * Exposes seven bindable link buttons for a document list. The constructor creates each button
 * with a display label and wires its Clicked handler so that it passes one fixed link to
 * OpenUrlInBrowser. That method parses the link and hands it to the platform browser. If anything
 * fails, it shows an alert instead of letting the exception escape the click handler. Each button
 * property raises PropertyChanged only when a different value is assigned.
 */
using System;
using Microsoft.Maui.ApplicationModel;

namespace Tone.UI.MAUI;

/// <summary>
/// Class holds the logic for the document list.
/// </summary>
internal class DocumentListViewModel : BaseViewModel
{
    /// <summary>
    /// The click lambdas read these read-only link fields when the button is clicked, so each
    /// button opens exactly one fixed target.
    /// </summary>
    private readonly string datasheetUrl = "https://downloads.example/datasheet";
    private readonly string firstStepsUrl = "https://downloads.example/first-steps";
    private readonly string manual03Url = "https://downloads.example/manual-03";
    private readonly string troubleShootingListUrl = "https://downloads.example/troubleshooting-list";
    private readonly string userVideosUrl = "https://downloads.example/user-videos";
    private readonly string firmwareUrl = "https://downloads.example/firmware";
    private readonly string touch04DatasheetUrl = "https://downloads.example/touch-04-datasheet.pdf";

    /// <summary>
    /// These backing fields stay null until the constructor assigns each one through its property.
    /// </summary>
    private ClickButtonViewModel mDatasheetButton;
    private ClickButtonViewModel mFirstStepsButton;
    private ClickButtonViewModel mManual03Button;
    private ClickButtonViewModel mTroubleShootingButton;
    private ClickButtonViewModel mUserVideoButton;
    private ClickButtonViewModel mFirmwareButton;
    private ClickButtonViewModel mTouch04DatasheetButton;

    /// <summary>
    /// The datasheet button control.
    /// </summary>
    public ClickButtonViewModel Datasheet
    {
        get { return mDatasheetButton; }
        set
        {
            // object.Equals handles null on either side and otherwise defers to the value's
            // Equals. Assigning the same instance again therefore returns early and raises no
            // PropertyChanged.
            if (object.Equals(mDatasheetButton, value))
                return;
            mDatasheetButton = value;
            OnPropertyChanged(nameof(Datasheet));
        }
    }

    /// <summary>
    /// The First Steps button control.
    /// </summary>
    public ClickButtonViewModel FirstSteps
    {
        get { return mFirstStepsButton; }
        set
        {
            if (object.Equals(mFirstStepsButton, value))
                return;
            mFirstStepsButton = value;
            OnPropertyChanged(nameof(FirstSteps));
        }
    }

    /// <summary>
    /// The Manaual 03 button control.
    /// </summary>
    public ClickButtonViewModel Manual03
    {
        get { return mManual03Button; }
        set
        {
            if (object.Equals(mManual03Button, value))
                return;
            mManual03Button = value;
            OnPropertyChanged(nameof(Manual03));
        }
    }

    /// <summary>
    /// The Troubleshooting button control.
    /// </summary>
    public ClickButtonViewModel TroubleShootingList
    {
        get { return mTroubleShootingButton; }
        set
        {
            if (object.Equals(mTroubleShootingButton, value))
                return;
            mTroubleShootingButton = value;
            OnPropertyChanged(nameof(TroubleShootingList));
        }
    }

    /// <summary>
    /// The User videos buton control.
    /// </summary>
    public ClickButtonViewModel UserVideos
    {
        get { return mUserVideoButton; }
        set
        {
            if (object.Equals(mUserVideoButton, value))
                return;
            mUserVideoButton = value;
            OnPropertyChanged(nameof(UserVideos));
        }
    }

    /// <summary>
    /// The firmware button control.
    /// </summary>
    public ClickButtonViewModel Firmware
    {
        get { return mFirmwareButton; }
        set
        {
            if (object.Equals(mFirmwareButton, value))
                return;
            mFirmwareButton = value;
            OnPropertyChanged(nameof(Firmware));
        }
    }

    /// <summary>
    /// The datasheet button for Touch 04.
    /// </summary>
    public ClickButtonViewModel Touch04Datasheet
    {
        get { return mTouch04DatasheetButton; }
        set
        {
            if (object.Equals(mTouch04DatasheetButton, value))
                return;
            mTouch04DatasheetButton = value;
            OnPropertyChanged(nameof(Touch04Datasheet));
        }
    }

    public DocumentListViewModel()
    {
        // Init button with the handlers.
        Datasheet = new ClickButtonViewModel("Datasheet");
        // The handler is attached only after the property holds the new instance, and it is never
        // removed. It lives as long as the button it belongs to.
        Datasheet.Clicked += () => OpenUrlInBrowser(datasheetUrl);

        FirstSteps = new ClickButtonViewModel("First Steps");
        FirstSteps.Clicked += () => OpenUrlInBrowser(firstStepsUrl);

        Manual03 = new ClickButtonViewModel("Manual 03");
        Manual03.Clicked += () => OpenUrlInBrowser(manual03Url);

        // The embedded line break splits the label onto two lines in the button.
        TroubleShootingList = new ClickButtonViewModel("Trouble\nshooting list");
        TroubleShootingList.Clicked += () => OpenUrlInBrowser(troubleShootingListUrl);

        UserVideos = new ClickButtonViewModel("User\nVideos");
        UserVideos.Clicked += () => OpenUrlInBrowser(userVideosUrl);

        Firmware = new ClickButtonViewModel("Firmware");
        Firmware.Clicked += () => OpenUrlInBrowser(firmwareUrl);

        // This button reuses the label "Datasheet", so in code it differs from the Datasheet
        // button only by the link it opens.
        Touch04Datasheet = new ClickButtonViewModel("Datasheet");
        Touch04Datasheet.Clicked += () => OpenUrlInBrowser(touch04DatasheetUrl);
    }

    /// <summary>
    /// Click handlers invoke this method without awaiting it. Every failure from parsing or from
    /// opening the browser must therefore be handled inside this method.
    /// </summary>
    private async void OpenUrlInBrowser(string url)
    {
        try
        {
            // A malformed string makes the Uri constructor throw, and the catch below handles
            // that.
            Uri uri = new Uri(url);
            // SystemPreferred lets the platform open the page in its preferred in-app browser
            // where one is available.
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception e)
        {
            // The alert shows the exception message. The null-forgiving operators assume that a
            // current application with a main page exists when the failure happens.
            await Microsoft.Maui.Controls.Application.Current!.MainPage!.DisplayAlert(
                "Could not open browser",
                "Error: "+e.Message,
                "ok");
        }
    }
}
