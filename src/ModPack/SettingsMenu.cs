/*
 * Builds and runs the mod settings window inside a pause submenu. Open creates the overlay,
 * attaches this component to its root and calls Build, which lays out the title, tab row, note
 * line, scroll list and a footer with a back button. ShowTab highlights one tab and refills the
 * list from that plugin's BepInEx config: BuildConfig groups entries by section in first-seen
 * order, and BuildEntry adds a read-only label, an on/off button for bools or a text field checked
 * by TryParse, followed by description text. Edits are written to the entry's BoxedValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using GameImprovement.Ui;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ModPack
{
    // Окно настроек всех установленных модов

    internal class SettingsMenu : MonoBehaviour
    {
        private Submenu menu;
        private TMPro.TextMeshProUGUI note;
        /// <summary>
        /// Scroll content that ShowTab clears and refills on each tab switch.
        /// </summary>
        private RectTransform list;
        /// <summary>
        /// Index into ModPackPlugin.Tabs of the shown tab.
        /// </summary>
        private int tab;

        public static void Open(PauseScreenController pause)
        {
            Submenu menu = RoR2Ui.OpenSubmenu(pause, "ModPackSettings", new Vector2(0.1f, 0.06f), new Vector2(0.9f, 0.94f));
            // On root, this component is destroyed together with the overlay by Close or a later
            // OpenSubmenu.
            SettingsMenu instance = menu.root.AddComponent<SettingsMenu>();
            instance.menu = menu;
            instance.Build();
        }

        /// <summary>
        /// Filled in Tabs order, so index i matches Tabs[i] when recoloring.
        /// </summary>
        private readonly List<GameObject> tabButtons = new List<GameObject>();

        private void Build()
        {
            menu.Title("Настройки модов");

            RectTransform tabs = menu.Row(menu.box, Submenu.ButtonHeight);
            for (int i = 0; i < ModPackPlugin.Tabs.Length; i++)
            {
                // A per-iteration copy; capturing i itself would give every button the loop's
                // final value, Tabs.Length.
                int index = i;
                tabButtons.Add(menu.Button(tabs, ModPackPlugin.Tabs[i].title, () => ShowTab(index)));
            }
            note = menu.Text(menu.box, "", 18f, TMPro.TextAlignmentOptions.Center, RoR2Ui.MutedText);

            // The list takes the box's spare height between the note and the footer.
            list = menu.ScrollList(menu.box);

            RectTransform footer = menu.Row(menu.box, Submenu.ButtonHeight);
            TMPro.TextMeshProUGUI hint = menu.Text(footer, "Изменения сразу сохраняются в конфиг мода.", 16f,
                TMPro.TextAlignmentOptions.MidlineLeft, RoR2Ui.MutedText);
            // The flexible hint fills the footer and pushes the 220 px back button to the right
            // end.
            hint.gameObject.AddComponent<LayoutElement>().flexibleWidth = 1f;
            GameObject back = menu.Button(footer, "Назад", () => menu.Close());
            RoR2Ui.Size(back, Submenu.ButtonHeight, 220f);

            ShowTab(0);
        }

        private void ShowTab(int index)
        {
            tab = index;
            for (int i = 0; i < tabButtons.Count; i++)
            {
                foreach (TMPro.TextMeshProUGUI label in tabButtons[i].GetComponentsInChildren<TMPro.TextMeshProUGUI>(true))
                    label.color = i == tab ? RoR2Ui.HeaderText : Color.white;
            }

            ModPackPlugin.ModTab current = ModPackPlugin.Tabs[tab];
            note.text = current.note;
            // Old rows vanish at end of frame; rows added below are kept.
            Submenu.Clear(list);

            // A plugin missing from the chainloader, or loaded without an instance, gets one
            // message instead of settings.
            if (!Chainloader.PluginInfos.TryGetValue(current.guid, out BepInEx.PluginInfo info) || info.Instance == null)
            {
                menu.Text(list, "Мод не загружен.", 20f, TMPro.TextAlignmentOptions.Left, Color.white);
                return;
            }

            BuildConfig(current.guid, info.Instance.Config);
        }

        private void BuildConfig(string guid, ConfigFile config)
        {
            // The list keeps sections in first-seen order, and the dictionary only groups entries.
            var sections = new List<string>();
            var bySection = new Dictionary<string, List<ConfigEntryBase>>();
            foreach (var pair in config)
            {
                string section = pair.Key.Section;
                // Hidden entries are dropped before their section is registered, so a section
                // holding only hidden entries gets no header.
                if (ModPackPlugin.Hidden.Contains(guid + "/" + section + "/" + pair.Key.Key)) continue;
                if (!bySection.ContainsKey(section))
                {
                    bySection[section] = new List<ConfigEntryBase>();
                    sections.Add(section);
                }
                bySection[section].Add(pair.Value);
            }

            foreach (string section in sections)
            {
                // Sections in NeedsRestart, e.g. LevelCaps + "/Levels", get a smaller grey suffix
                // through TMP rich-text tags.
                string title = section + (ModPackPlugin.NeedsRestart.Contains(guid + "/" + section)
                    ? "  <size=70%><color=#b8bfc8>(после перезапуска игры)</color></size>" : "");
                TMPro.TextMeshProUGUI header = menu.Text(list, title, 26f, TMPro.TextAlignmentOptions.BottomLeft, RoR2Ui.HeaderText);
                RoR2Ui.Size(header.gameObject, 44f, -1f);
                foreach (ConfigEntryBase entry in bySection[section])
                    BuildEntry(guid, entry);
            }
        }

        private void BuildEntry(string guid, ConfigEntryBase entry)
        {
            // Same GUID/section/key form as the ReadOnly and Hidden keys.
            string id = guid + "/" + entry.Definition.Section + "/" + entry.Definition.Key;

            RectTransform row = menu.Row(list, Submenu.ButtonHeight);
            TMPro.TextMeshProUGUI name = menu.Text(row, entry.Definition.Key, 20f,
                TMPro.TextAlignmentOptions.MidlineLeft, Color.white);
            // A fixed 300 px name column makes editors in every row start at the same x.
            RoR2Ui.Size(name.gameObject, -1f, 300f);

            // ReadOnly is checked before type, so such entries get the value and reason and never
            // an editor.
            if (ModPackPlugin.ReadOnly.TryGetValue(id, out string why))
            {
                TMPro.TextMeshProUGUI label = menu.Text(row, Show(entry.BoxedValue) + "  —  " + why, 17f,
                    TMPro.TextAlignmentOptions.MidlineLeft, RoR2Ui.MutedText);
                label.gameObject.AddComponent<LayoutElement>().flexibleWidth = 1f;
            }
            else if (entry.SettingType == typeof(bool))
            {
                GameObject toggle = null;
                // Declared first so the click lambda can relabel the very button it belongs to.
                toggle = menu.Button(row, OnOff(entry), () =>
                {
                    // Each click flips the stored value and relabels from the entry, so the text
                    // shows what was written.
                    entry.BoxedValue = !(bool)entry.BoxedValue;
                    RoR2Ui.SetButtonText(toggle, OnOff(entry));
                });
                RoR2Ui.Size(toggle, Submenu.ButtonHeight, 200f);
            }
            else
            {
                TMPro.TMP_InputField input = null;
                input = menu.Input(row, Show(entry.BoxedValue), -1f, text =>
                {
                    // Valid text is stored, then the field is always rewritten from the entry:
                    // rejected text reverts and clamped input shows the clamped value, e.g. typing
                    // 0,25 for a float stores 0.25 and displays 0.25.
                    if (TryParse(entry, text, out object parsed)) entry.BoxedValue = parsed;
                    input.text = Show(entry.BoxedValue);
                });
            }

            // The description is a separate list item under the row, using its full width.
            string description = entry.Description != null ? entry.Description.Description : "";
            if (!string.IsNullOrEmpty(description))
            {
                TMPro.TextMeshProUGUI help = menu.Text(list, description, 16f, TMPro.TextAlignmentOptions.TopLeft, RoR2Ui.MutedText);
                help.margin = new Vector4(4f, 0f, 0f, 6f);
            }
        }

        private static string OnOff(ConfigEntryBase entry) { return (bool)entry.BoxedValue ? "ВКЛ" : "ВЫКЛ"; }

        /// <summary>
        /// Invariant culture writes decimals with a dot, the form TryParse reads back.
        /// </summary>
        private static string Show(object value) { return Convert.ToString(value, CultureInfo.InvariantCulture); }

        // Возвращает true, если строку можно сохранить в параметр
        private static bool TryParse(ConfigEntryBase entry, string text, out object parsed)
        {
            parsed = null;
            // Null becomes empty and surrounding whitespace is removed.
            text = (text ?? "").Trim();
            try
            {
                // Strings are kept as typed, enum names match ignoring case, and other types go
                // through Convert.ChangeType after commas become dots; an empty string fails for
                // numbers and enums and ends in one of the catches below.
                if (entry.SettingType == typeof(string)) parsed = text;
                else if (entry.SettingType.IsEnum) parsed = Enum.Parse(entry.SettingType, text, true);
                else parsed = Convert.ChangeType(text.Replace(',', '.'), entry.SettingType, CultureInfo.InvariantCulture);

                // Ограничения указаны в коде мода, clamp оставляет значение внутри них
                if (entry.Description != null && entry.Description.AcceptableValues != null)
                    parsed = entry.Description.AcceptableValues.Clamp(parsed);
                // Only the four caught exception types count as rejection; any other leaves this
                // method.
                return true;
            }
            catch (ArgumentException) { return false; }
            catch (FormatException) { return false; }
            catch (InvalidCastException) { return false; }
            catch (OverflowException) { return false; }
        }
    }
}
