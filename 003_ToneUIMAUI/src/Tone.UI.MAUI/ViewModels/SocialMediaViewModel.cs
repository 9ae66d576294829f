using System;
using Microsoft.Maui.ApplicationModel;

namespace Tone.UI.MAUI;

/// <summary>
/// This class contains logic for one social media button.
/// </summary>
public class SocialMediaButtonViewModel : ClickButtonViewModel
{
    private string mLogo;
    /// <summary>
    /// The source for the social media logo.
    /// </summary>
    public string Logo {
        get { return mLogo; }
        set
        {
            if (string.Equals(mLogo, value, StringComparison.Ordinal))
                return;
            mLogo = value;
            // The property name is passed as a literal here, so renaming Logo means changing this
            // string too.
            OnPropertyChanged("Logo");
        }
    }

    public SocialMediaButtonViewModel(string logoSource) :base("")
    {
        Logo = logoSource;
    }
}

/// <summary>
/// This class exposes all Social Media buttons and contains the logic of opening the social media in the browser.
/// </summary>
internal class SocialMediaViewModel : BaseViewModel
{
    // Sources
    private readonly string belvoTiaUrl = "https://www.company.example/";
    /// <summary>
    /// Each of these URLs is wired to exactly one button in the constructor. The web page URL above
    /// is used by the command instead of a button.
    /// </summary>
    private readonly string facebookUrl = "https://www.facebook.com/examplecompany";
    private readonly string instagramUrl = "https://www.instagram.com/examplecompany/";
    private readonly string linkedInUrl = "https://www.linkedin.com/company/examplecompany";

    private SocialMediaButtonViewModel mFacebookButton;
    private SocialMediaButtonViewModel mInstagramButton;
    private SocialMediaButtonViewModel mLinkedInButton;
    /// <summary>
    /// Exposed as a Command rather than a button view model, so it binds to a control's Command
    /// property and has no Clicked event.
    /// </summary>
    private Microsoft.Maui.Controls.Command mBelvoTiaCommand;
    
    /// <summary>
    /// The button for the facebook logo.
    /// </summary>
    public SocialMediaButtonViewModel FacebookButton { 
        get { return mFacebookButton; }
        set
        {
            if (object.Equals(mFacebookButton, value))
                return;
            mFacebookButton = value;
            OnPropertyChanged(nameof(FacebookButton));
        }
    }

    /// <summary>
    /// The button for the instagram logo.
    /// </summary>
    public SocialMediaButtonViewModel InstagramButton { 
        get { return mInstagramButton; }
        set
        {
            if (object.Equals(mInstagramButton, value))
                return;
            mInstagramButton = value;
            OnPropertyChanged(nameof(InstagramButton));
        }
    }

    /// <summary>
    /// The button for the linkedIn logo.
    /// </summary>
    public SocialMediaButtonViewModel LinkedInButton { 
        get { return mLinkedInButton; }
        set
        {
            if (object.Equals(mLinkedInButton, value))
                return;
            mLinkedInButton = value;
            OnPropertyChanged(nameof(LinkedInButton));
        }
    }

    /// <summary>
    /// The command to redirect to the company web page.
    /// </summary>
    public Microsoft.Maui.Controls.Command BelvoTiaCommand { get { return mBelvoTiaCommand; }
        set
        {
            if (object.Equals(mBelvoTiaCommand, value))
                return;
            mBelvoTiaCommand = value;
            OnPropertyChanged(nameof(BelvoTiaCommand));
        }
    }

    public SocialMediaViewModel()
    {
        FacebookButton = new SocialMediaButtonViewModel("facebook_icon.png");
        FacebookButton.Clicked += () => OpenUrlInBrowser(facebookUrl);

        InstagramButton = new SocialMediaButtonViewModel("instagram_icon.png");
        InstagramButton.Clicked += () => OpenUrlInBrowser(instagramUrl);

        LinkedInButton = new SocialMediaButtonViewModel("linkedin_icon.png");
        LinkedInButton.Clicked += () => OpenUrlInBrowser(linkedInUrl);

        // The command has no CanExecute, so it is always enabled.
        BelvoTiaCommand = new Microsoft.Maui.Controls.Command(() => OpenUrlInBrowser(belvoTiaUrl));
    }

    /// <summary>
    /// Same pattern as in DocumentListViewModel. Because it is async void, failures are caught here
    /// and shown as an alert, which needs a current application with a main page.
    /// </summary>
    private async void OpenUrlInBrowser(string url)
    {
        try
        {
            // A malformed URL throws here and also ends in the alert.
            Uri uri = new Uri(url);
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception e)
        {
            await Microsoft.Maui.Controls.Application.Current!.MainPage!.DisplayAlert(
                "Could not open browser",
                "Error: "+e.Message,
                "ok");
        }
    }
}
