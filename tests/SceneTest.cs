/*
 * Shared base for the xUnit tests. Its constructor clears the stubs' static state and points the
 * WWW stub at a fresh temp folder. Its helpers start the scene, write the ad-network reply, and
 * read back requests, form values, log lines and private fields. Tests run one at a time because
 * all of this state is static.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, newly installed, on a site folder of its own.
public abstract class SceneTest
{
    protected const string Promo = "<showCrossPromo>1</showCrossPromo><crossPromoGameName>Other</crossPromoGameName><crossPromoGameBundle>com.example.other</crossPromoGameBundle><crossPromoImageName>other.png</crossPromoImageName>";
    protected static readonly byte[] Image = { 137, 80, 78, 71 };
    string adn;

    protected SceneTest()
    {
        // PlayerPrefs and the AdMob client lie outside Reset, so they are cleared here too.
        Application.Reset();
        PlayerPrefs.DeleteAll();
        AndroidAdMob.Client = new AndroidAdMob();
        string site = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("WWW_ROOT", site);
        // Parent turns the PromoImages folder into the ADN folder that Reply writes into.
        adn = Directory.CreateDirectory(Path.Combine(site, "www.gameservices.example/GSrvrsControl/ADN/PromoImages")).Parent.FullName;
        File.WriteAllBytes(Path.Combine(adn, "PromoImages/other.png"), Image);
    }

    // The Seladn.php reply: these nodes, then a showCrossPromo 0 that an earlier one overrides.
    protected void Reply(string nodes)
    {
        File.WriteAllText(Path.Combine(adn, "Seladn.php"), "<AdNetwork>" + nodes + "<showCrossPromo>0</showCrossPromo></AdNetwork>");
    }

    protected static MRUtilitiesAndroid Start(float seconds)
    {
        MRUtilitiesAndroid script = Program.Build();
        Application.Run(seconds);
        return script;
    }

    protected static WWW Request(string path)
    {
        return WWW.requests.LastOrDefault(r => r.url.Contains(path));
    }

    protected static string Fields(string path)
    {
        // Throws for a GET or a missing request, since then the form or the request is null.
        return string.Join(" ", Request(path).form.fields.Values);
    }

    protected static RawImage AdImage()
    {
        // Find skips inactive objects, so this needs AdPanel to be active.
        return GameObject.Find("AdPanel").transform.FindChild("AdImage").GetComponent<RawImage>();
    }

    protected static object Field(MRUtilitiesAndroid script, string name)
    {
        return typeof(MRUtilitiesAndroid).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(script);
    }

    protected static bool Logged(string line)
    {
        return Debug.lines.Contains(line);
    }
}
