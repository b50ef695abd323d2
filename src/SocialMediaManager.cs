/*
 * Opens social links and builds a score-sharing message from localized templates filled with the
 * current player's score.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialMediaManager : MonoBehaviour {
    private static SocialMediaManager instance = null;
    
    public static SocialMediaManager GetInstance()
    {
        if (instance == null) {
            instance = FindObjectOfType (typeof(SocialMediaManager)) as SocialMediaManager;
            if (instance == null) {
                GameObject obj = new GameObject ("SocialMediaManager");
                instance = obj.AddComponent<SocialMediaManager>();
                DontDestroyOnLoad (instance.gameObject);
            }
        }
        return instance;
    }

    public void ShowTwitterInterface() {
        string message = null;

        LocalizationManager aLocalizationManager = LocalizationManager.GetInstance();
   
        // Collects templates from the consecutive keys TWITTERSCORE_0, TWITTERSCORE_1 and so on,
        // stopping at the first missing index. With keys 0 to 2 present, Random.Range(0, 3) picks
        // one of indices 0, 1 or 2.
        int numScores = 0;
        List<string> allPossibleMessages = new List<string>();
        while (aLocalizationManager.HasKey("TWITTERSCORE_"+numScores))
        {
            allPossibleMessages.Add(aLocalizationManager.GetStringForKey("TWITTERSCORE_"+numScores));
            numScores ++;
        }
        string randomChosenMessage = allPossibleMessages[Random.Range(0, allPossibleMessages.Count)];
        // The score text fills the {0} placeholder of the chosen template.
        message = string.Format(randomChosenMessage, Player.GetInstance().mScore.score.ToString());

        message += " http://short.example/game-android ";

        string tweetURL = "http://twitter.com/share?text=";
        // Escapes the whole message, including the appended link, so that spaces and symbols
        // survive as a single text query value.
        message = System.Uri.EscapeDataString (message);

        tweetURL += message;

        Application.OpenURL (tweetURL);
    }
    
    public void OpenFacebookURL() {
        Application.OpenURL("http://short.example/game-fb");
    }

    public void OpenTwitterPage() {
        Application.OpenURL("http://short.example/game-twitter");
    }
}
