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

    // Without voice-over checking, the text language is compared; if no Localization instance
    // exists, the last stored result is returned unchanged.
    if (!this.checkVoiceOver) {
      Localization instance = Localization.instance;
      if (instance) {
        this.fulfilled = this.valueToCheck ? (instance.currentLanguage == this.language) : (instance.currentLanguage != this.language);
      }
    } else if (PlayerPrefs.HasKey("LanguageVoiceOver")) {
      this.fulfilled = this.CheckVoiceOver();
    } else {
      string item = "DE";
      string[] commandLineArgs = Environment.GetCommandLineArgs();
      // Later flags override earlier ones; "-es" and "-fr" still map to EN voice-over.
      for (int index = 0; index < commandLineArgs.Length; index++) {
        string argument = commandLineArgs[index];
        switch (argument) {
          case "-de": {
            item = "DE";
            break;
          }
          case "-en": {
            item = "EN";
            break;
          }
          case "-es": {
            item = "EN";
            break;
          }
          case "-fr": {
            item = "EN";
            break;
          }
        }
      }

      // When Steam is available its language overrides any launch flag, and anything not German
      // becomes EN.
      if (Steamworks.SteamInterface != null &&
          Steamworks.SteamInterface.Apps != null) {
        string gameString =
            Steamworks.SteamInterface.Apps.GetCurrentGameLanguage();
        Debug.Log("Using Steam Language for V/O: " + gameString);

        switch (gameString.ToLower()) {
          case "de":
          case "deutsch":
          case "german": {
            item = "DE";
            break;
          }
          case "en":
          case "english": {
            item = "EN";
            break;
          }
          case "es":
          case "spanish":
          case "espagnol":
          case "español":
          case "castellano": {
            item = "EN";
            break;
          }
          case "fr":
          case "french":
          case "français":
          case "francais": {
            item = "EN";
            break;
          }
          default: {
            Debug.LogWarning("Unknown Steam Language " + gameString +
                             ". Using English...");
            item = "EN";
            break;
          }
        }
      }

      // Persisting the choice makes every later check take the stored branch.
      PlayerPrefs.SetString("LanguageVoiceOver", item);
      PlayerPrefs.Save();

      this.fulfilled = this.CheckVoiceOver();
    }

    return this.fulfilled;
  }

  private bool CheckVoiceOver() {
    return this.valueToCheck ? (PlayerPrefs.GetString("LanguageVoiceOver", "DE") == this.language) : (PlayerPrefs.GetString("LanguageVoiceOver", "DE") != this.language);
  }

  public override void NameGameobject() {
    base.NameGameobject();
    this.namingBase.fullName =
        ((this.namingBase.order + "_") + this.namingBase.prefix) + "CheckLoca" + this.language + this.namingBase.uniqueEnding;
    base.gameObject.name = this.namingBase.fullName;
  }
}
