/*
 * Checks whether a language setting matches the configured language, or differs from it when
 * valueToCheck is false. Without checkVoiceOver it compares Localization's current language. With
 * checkVoiceOver it compares the voice-over language saved in PlayerPrefs. On first use it picks
 * that language from command-line flags and then the Steam game language, and stores it. A true
 * base check returns at once.
 */
using System;
using UnityEngine;

public class LocaCondition : Condition {
  private bool fulfilled;
  public string language = "DE";
  public bool valueToCheck = true;
  public bool checkVoiceOver = true;

  public override bool CheckFulfilled(Context context = null) {
    if (base.CheckFulfilled(context)) {
      return true;
    }

    if (!this.checkVoiceOver) {
      Localization instance = Localization.instance;
      if (instance) {
        // If Localization has no instance, fulfilled keeps its value from the previous call, which
        // starts as false.
        this.fulfilled = this.valueToCheck ? (instance.currentLanguage == this.language) : (instance.currentLanguage != this.language);
      }
    } else if (PlayerPrefs.HasKey("LanguageVoiceOver")) {
      this.fulfilled = this.CheckVoiceOver();
    } else {
      // This is the default when no flag or Steam language applies. Later flags override earlier
      // ones, since the loop keeps scanning after a match.
      string voiceOverLanguage = "DE";
      string[] commandLineArgs = Environment.GetCommandLineArgs();
      for (int index = 0; index < commandLineArgs.Length; index++) {
        string argument = commandLineArgs[index];
        switch (argument) {
          case "-de": {
            voiceOverLanguage = "DE";
            break;
          }
          case "-en": {
            voiceOverLanguage = "EN";
            break;
          }
          case "-es": {
            voiceOverLanguage = "EN";
            break;
          }
          case "-fr": {
            voiceOverLanguage = "EN";
            break;
          }
        }
      }

      // When Steam is available, its language overrides any command-line choice. For example,
      // "-de" with Steam reporting "english" stores EN.
      if (Steamworks.SteamInterface != null &&
          Steamworks.SteamInterface.Apps != null) {
        string gameLanguage =
            Steamworks.SteamInterface.Apps.GetCurrentGameLanguage();
        Debug.Log("Using Steam Language for V/O: " + gameLanguage);

        // Matching ignores case through ToLower. Any name not listed falls to the default and
        // stores EN.
        switch (gameLanguage.ToLower()) {
          case "de":
          case "deutsch":
          case "german": {
            voiceOverLanguage = "DE";
            break;
          }
          case "en":
          case "english": {
            voiceOverLanguage = "EN";
            break;
          }
          case "es":
          case "spanish":
          case "espagnol":
          case "español":
          case "castellano": {
            voiceOverLanguage = "EN";
            break;
          }
          case "fr":
          case "french":
          case "français":
          case "francais": {
            voiceOverLanguage = "EN";
            break;
          }
          default: {
            Debug.LogWarning("Unknown Steam Language " + gameLanguage +
                             ". Using English...");
            voiceOverLanguage = "EN";
            break;
          }
        }
      }

      // Once this key is saved, later calls take the PlayerPrefs branch and skip this detection.
      PlayerPrefs.SetString("LanguageVoiceOver", voiceOverLanguage);
      PlayerPrefs.Save();

      this.fulfilled = this.CheckVoiceOver();
    }

    return this.fulfilled;
  }

  private bool CheckVoiceOver() {
    // Reads the key with a DE fallback, the same as the default used when detection finds nothing.
    return this.valueToCheck ? (PlayerPrefs.GetString("LanguageVoiceOver", "DE") == this.language) : (PlayerPrefs.GetString("LanguageVoiceOver", "DE") != this.language);
  }

  public override void NameGameobject() {
    base.NameGameobject();
    this.namingBase.fullName =
        ((this.namingBase.order + "_") + this.namingBase.prefix) + "CheckLoca" + this.language + this.namingBase.uniqueEnding;
    base.gameObject.name = this.namingBase.fullName;
  }
}
