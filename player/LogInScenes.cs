/*
 * Builds the Splash and LogIn scenes in code. Splash is a root with AppSecurity and a logo
 * controller. LogIn first makes the persistent manager root, and a static field lets later LogIn
 * builds reuse it. It then lays out the Facebook and guest login, the waiting text, the loading
 * panel, and the guest panel with its name input and avatar buttons.
 */
using UnityEngine;
using UnityEngine.UI;

// The Splash and LogIn scenes, and the persistent managers (made by LogIn once, as DontDesproy keeps them).
public static class LogInScenes
{
    /// <summary>
    /// The number of avatar buttons; avatar i uses the sprite LogIn/Profile_i.
    /// </summary>
    const int AVATARS = 6;
    /// <summary>
    /// Set on the first BuildLogIn; while it stays non-null, later builds add no second manager
    /// root.
    /// </summary>
    static GameObject managers;

    public static void BuildSplash()
    {
        GameObject root = Scenes.Root("Splash");
        root.AddComponent<AppSecurity>();
        LogoSplashController splash = root.AddComponent<LogoSplashController>();
        splash.LogoObject = Scenes.Image(root.transform, "Logo").gameObject;
        splash.LogoTime = 1f;
        splash.SplashTime = 2f;
        root.SetActive(true);
    }

    public static void BuildLogIn()
    {
        // FbHelper looks for the LogInController of its scene when it starts, so the managers come with LogIn
        if (managers == null)
        {
            managers = Scenes.Root("DontDesproy");
            managers.AddComponent<DontDesproy>();
            managers.AddComponent<PhpHelper>();
            managers.AddComponent<AMFHelper>();
            managers.AddComponent<FbHelper>();
            managers.AddComponent<SFServerHelper>();
            managers.AddComponent<IAPHelper>();
            managers.AddComponent<SoundHelper>();
            managers.SetActive(true);
        }

        GameObject root = Scenes.Root("LogIn");
        Transform t = root.transform;
        LogInController c = root.AddComponent<LogInController>();

        Transform fbPanel = Scenes.Child(t, "FbLoginPanel").transform;
        c.FbLogin = Scenes.Button(fbPanel, "FbLogin", c.OnFBLoginClicked, "Login with Facebook");
        c.FbBonusAmount = Scenes.Text(fbPanel, "FbBonusAmount");
        c.GuestLogin = Scenes.Button(Scenes.Child(t, "GuestLoginPanel").transform, "GuestLogin", c.OnGuestLogInClicked, "Play as Guest");
        c.LogInWait = Scenes.Text(Scenes.Child(t, "LogInWaitPanel").transform, "LogInWait");
        c.loadingPanel = Scenes.Add<LoadingPanelManager>(t, "LoadingPanel");
        c.loadingPanel.MsgText = Scenes.Text(c.loadingPanel.transform, "MsgText");

        GuestLogInManager g = Scenes.Add<GuestLogInManager>(t, "GuestLogInPanel");
        c.GuestLogInPanel = g;
        // The guest panel and the controller are linked both ways, each holding the other.
        g.controller = c;
        g.NameInput = Scenes.Input(g.transform, "NameInput");
        g.NameInput.onValueChanged.AddListener(g.OnNameType);
        g.itemContainer = (RectTransform)Scenes.Child(g.transform, "Avatars").transform;
        for (int i = 0; i < AVATARS; i++)
        {
            // index is copied per iteration so each avatar button selects its own number rather
            // than the loop's final 6.
            int index = i;
            Transform item = Scenes.Button(g.itemContainer, "Avatar" + i, () => g.OnAvatarSelect(index)).transform;
            Scenes.Image(item, "Pic").sprite = Resources.Load<Sprite>("LogIn/Profile_" + i);
            Scenes.Image(item, "Selected");
        }
        g.OkButton = Scenes.Button(g.transform, "OkButton", g.OnOkeyButton, "OK");
        Scenes.Button(g.transform, "BackButton", g.OnBackButton, "Back");

        Text version = Scenes.Text(t, "Version");
        // VersionUpdater is given the Text that sits on the same object.
        version.gameObject.AddComponent<VersionUpdater>().version = version;
        root.SetActive(true);
    }
}
