/*
 * Drives the game through Play to check its login paths: the boot screen, a guest login with a
 * typed name and avatar, Facebook login, and two returning devices whose bootup reply carries a
 * filled device_check. Play.Until searches only the output after its last hit, so each test's
 * Until calls must follow the order in which the game logs those lines.
 */
using System.IO;
using Xunit;

// The LogIn jobs: boot, guest login, returning guest, Facebook login.
public class LogInTests
{
    static string Bootup(string deviceCheck)
    {
        string json = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", "bootup.json"));
        // The default data's empty device_check text is swapped for the given JSON and written to
        // a temporary data folder, whose path then goes to Play.Start.
        return Play.Data("bootup.json", json.Replace("\"device_check\": { \"existing_user\": 0, \"name\": \"\", \"profile_pic\": 0 }", "\"device_check\": " + deviceCheck));
    }

    [Fact]
    public void BootShowsBothLogInButtons()
    {
        Play.Start();
        Play.Until("scene: Splash");
        Play.Until("scene: LogIn");
        Play.Until("server: <- bootup.php");
        Play.UntilShown("FbLogin [button]");
        Play.Shows("GuestLogin [button]");
        Play.NoException();
    }

    [Fact]
    public void GuestLogsInWithTheTypedName()
    {
        Play.Start();
        Play.UntilShown("GuestLogin [button]");
        Play.Do("click GuestLogin", "type GuestLogInManager.NameInput Ravi", "type GuestLogInManager.NameInput R");
        Play.Shows("OkButton [button off]");
        Play.Do("type GuestLogInManager.NameInput Ravi", "click Avatar2", "click OkButton");
        // Until returns the matched request line, so its query text can be checked.
        Assert.Contains("type=guest", Play.Until("server: <- login.php"));
        Play.Until("server: <- User.get");
        Play.Until("server: <- StoreData.get");
        Play.Until("scene: Menu");
        Play.Until("server: -> joined teenpatti_lobby");
        // Shows does not wait, so a few frames let the Menu fill in the name and chips first.
        Play.Frames(20);
        Play.Shows("\"Ravi\"");
        Play.Shows("\"50000\"");
        Play.NoException();
    }

    [Fact]
    public void ReturningGuestLogsStraightIn()
    {
        Play.Start(Bootup("{ \"existing_user\": 1, \"name\": \"Meera\", \"profile_pic\": 3 }"));
        Play.UntilShown("GuestLogin [button]");
        Play.Do("click GuestLogin");
        Play.Until("scene: Menu");
        Play.Frames(20);
        Play.Shows("\"Meera\"");
        Play.NoException();
    }

    [Fact]
    public void FacebookLogIn()
    {
        Play.Start();
        Play.UntilShown("FbLogin [button]");
        Play.Do("click FbLogin");
        Assert.Contains("type=fb", Play.Until("server: <- login.php"));
        Play.Until("scene: Menu");
        Play.NoException();
    }

    [Fact]
    public void ReturningFacebookDeviceLogsInByItself()
    {
        // Without any click, a device_check with existing_user 1 and no name is expected to bring
        // a Facebook login by itself.
        Play.Start(Bootup("{ \"existing_user\": 1, \"profile_pic\": 0 }"));
        Assert.Contains("type=fb", Play.Until("server: <- login.php"));
        Play.Until("scene: Menu");
        Play.NoException();
    }
}
