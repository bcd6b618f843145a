/*
 * Each time this component is enabled, it rebuilds a record for every configured button object and
 * reads the save names that contain saveGamePrefix followed by localizePrefix. It then locks each
 * button whose first localize key appears in none of those saves. Locking fades the button's
 * widgets to alpha, swaps every text key for lockKey and disables its command, and stores the
 * replaced values on the Button record. The next Adjust uses those stored values to restore the
 * button before checking it again. GetValues must run before Adjust, because Adjust walks the
 * buttonClass list that GetValues fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdjustMission : RTComponent {

    /// <summary>
    /// When false, enabling only rebuilds the button records, and no button is locked or restored.
    /// </summary>
    public bool work = true;
    public RTSaveGameManager manager = null;

    public string saveGamePrefix = "RTAUTOSAVE#";

    public string localizePrefix = "Kampagne1Mission1Handlung";

    public string lockKey = string.Empty;
    public GameObject[] buttons = null;

    public List<Button> buttonClass = new List<Button>();

    public float alpha = 0.5f;
    /// <summary>
    /// Filled by GetSaves and cleared again at the start of every Adjust.
    /// </summary>
    private List<string> saveGames = new List<string>();
    /// <summary>
    /// Records that DoButton changed. They are emptied at the start of the next Adjust, after their
    /// saved alphas and keys are written back.
    /// </summary>
    private List<Button> lockedButtons = new List<Button>();
    protected override void Enable() {
        base.Enable();
        GetValues();
        if (work) {
            Adjust();
        }
    }

    private void Adjust() {
        GetSaves();
        // Buttons locked on an earlier enable get back what DoButton replaced, so they are checked
        // by their own keys again and stay unlocked once their mission has an autosave.
        foreach (Button button in lockedButtons) {
            for (int i = 0; i < button.widgets.Length; i++) {
                button.widgets[i].alpha = button.alphas[i];
            }
            for (int i = 0; i < button.locas.Length; i++) {
                button.locas[i].key = button.keys[i];
            }
            if (button.command) {
                button.command.enabled = true;
            }
        }
        lockedButtons.Clear();

        foreach (Button button in buttonClass) {
            // A button with no UILocalize child is never locked.
            if (button.locas.Length > 0) {
                string text = button.locas[0].key;
                bool has = false;
                foreach (string save in saveGames) {
                    // This is a substring match anywhere in the save name, so a key "Mission2"
                    // would also match a save containing "Mission20".
                    if (save.Contains(text)) {
                        has = true;
                        break;
                    }
                }
                if (!has) {
                    DoButton(button);
                }
            }
        }
    }
    /// <summary>
    /// Fades all widgets, replaces every text with lockKey and disables the button command; the
    /// replaced alphas and keys are kept for the next Adjust.
    /// </summary>
    private void DoButton(Button button) {
        button.alphas = Array.ConvertAll(button.widgets, wid => wid.alpha);
        button.keys = Array.ConvertAll(button.locas, loca => loca.key);
        lockedButtons.Add(button);
        foreach (UIWidget wid in button.widgets) {
            wid.alpha = alpha;
        }
        foreach (UILocalize loca in button.locas) {
            loca.key = lockKey;
        }
        if (button.command) {
            button.command.enabled = false;
        }
    }

    private void GetSaves() {
        saveGames.Clear();
        // Only names containing the joined prefix count, which with the defaults is
        // "RTAUTOSAVE#Kampagne1Mission1Handlung".
        foreach (string save in manager.GetSavedGames()) {

            if (save.Contains(saveGamePrefix + localizePrefix)) {
                saveGames.Add(save);
            }
        }
    }

    public void GetValues() {

        buttonClass.Clear();
        // Each call replaces buttonClass with fresh records; a null buttons array throws here.
        for (int i = 0; i < buttons.Length; i++) {
            Button button = new Button();
            // This is null when the object has no UIButtonCommand; Adjust and DoButton check for
            // that before touching it.
            button.command = buttons[i].GetComponent<UIButtonCommand>();
            button.widgets = buttons[i].GetComponentsInChildren<UIWidget>();
            button.locas = buttons[i].GetComponentsInChildren<UILocalize>();
            buttonClass.Add(button);
        }
    }

    /// <summary>
    /// Holds the components found by GetValues plus the alphas and keys that DoButton saved for
    /// restoring.
    /// </summary>
    public class Button {
        public UIButtonCommand command;
        public UIWidget[] widgets;
        public UILocalize[] locas;
        public float[] alphas;
        public string[] keys;
    }
}
