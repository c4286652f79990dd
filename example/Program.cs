// The start: does the engine's part of opening the game, and no more. It builds the Loader scene
// as Unity would load it, registers the level "Main", then plays about ten seconds of frames.
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Build();
        Application.Run(10f);
    }

    public static MRUtilitiesAndroid Build()
    {
        new GameObject("GameSettings");

        // The inspector fields are set before the object is activated, so Awake sees them.
        GameObject utilities = new GameObject("MRUtilities");
        utilities.SetActive(false);
        MRUtilitiesAndroid script = utilities.AddComponent<MRUtilitiesAndroid>();
        script.unityAdsId = "1000001";
        script.admobBannerID = "ca-app-pub-0000000000000000/0000000001";
        script.admobInterstitialID = "ca-app-pub-0000000000000000/0000000002";
        script.gameBundle = "com.example.jumpgame";
        script.gameName = "Jump Game";
        script.domain = "gameservices.example";
        script.platform = "android";
        utilities.SetActive(true);

        new GameObject("Loader").AddComponent<LoaderScript>();

        Application.RegisterLevel("Main", () =>
        {
            GameObject adPanel = new GameObject("AdPanel");
            GameObject adImage = new GameObject("AdImage");
            adImage.transform.SetParent(adPanel.transform);
            adImage.SetActive(false);
            adImage.AddComponent<RawImage>();
        });
        return script;
    }
}
