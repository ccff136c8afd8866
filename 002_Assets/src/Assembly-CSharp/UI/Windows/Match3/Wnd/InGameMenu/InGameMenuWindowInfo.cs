/*
 * Copies the group and FAQ links from a game model's options settings and the user id from its
 * profile, and keeps the settings object for other menu actions.
 */
using Model;

public class InGameMenuWindowInfo
{
    public InGameMenuWindowInfo(IGameModel model)
    {
        settings = model.optionsMenuSettings;
        faceBookGroupURL = settings.faceBookGroupURL;
        faqURL = settings.faqURL;
        userId = model.profileController.profile.id;
    }

    public string faceBookGroupURL { get; private set; }
    public string faqURL { get; private set; }
    public long userId { get; private set; }

    public OptionsMenuSettings settings { get; set; }
}
