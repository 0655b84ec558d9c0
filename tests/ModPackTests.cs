using System;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using CompanionMods;
using GameImprovement.Ui;
using RoR2.UI;
using UnityEngine;
using Xunit;

namespace ModPack.Tests
{
    // Harmony patches last for the whole process, so the plugins are loaded once for every test.
    public class LoadedPlugins : IDisposable
    {
        public readonly string Log;

        public LoadedPlugins()
        {
            // A new folder for each run means no config file from an earlier run is read back into
            // the bound values.
            Paths.ConfigPath = Path.Combine(Path.GetTempPath(), "modpack-tests-" + Guid.NewGuid().ToString("N"));
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // Output is captured so that LoadPutsSettingsButtonAboveExit can look for the load
            // message in Log.
            Console.SetOut(log);
            try
            {
                Chainloader.Load(typeof(ItemVaultPlugin), typeof(HeroStatsPlugin), typeof(LevelCapsPlugin),
                    typeof(LagFixPlugin), typeof(ModPackPlugin));
            }
            finally
            {
                // Restored in finally, so a plug-in that throws while loading still leaves the
                // console working for the test runner.
                Console.SetOut(console);
            }
            Log = log.ToString();
        }

        /// <summary>
        /// Removes the .cfg files that every Value assignment wrote during the tests.
        /// </summary>
        public void Dispose() { Directory.Delete(Paths.ConfigPath, true); }
    }

    [CollectionDefinition("Plugins")]
    public class PluginsCollection : ICollectionFixture<LoadedPlugins>
    {
    }

    [Collection("Plugins")]
    public class ModPackTests
    {
        private readonly LoadedPlugins plugins;

        public ModPackTests(LoadedPlugins plugins) { this.plugins = plugins; }

        private static PauseScreenController NewPause()
        {
            return new GameObject("PauseScreen").AddComponent<PauseScreenController>();
        }

        private static PauseScreenController OpenWindow()
        {
            PauseScreenController pause = NewPause();
            Assert.True(GameScreen.Click(pause.transform, "Настройки модов"));
            return pause;
        }

        private static string[] Lines(PauseScreenController pause) { return GameScreen.Draw(pause.transform).Split('\n'); }

        private static ConfigEntryBase Entry(string guid, string key)
        {
            // Matches on key only, taking the first entry in bind order whose key fits, whatever
            // its section.
            return Chainloader.PluginInfos[guid].Instance.Config.First(pair => pair.Key.Key == key).Value;
        }

        private static int Windows(PauseScreenController pause)
        {
            int count = 0;
            // Counts only direct children of the root panel with the window's name, so a second
            // window opened beside the first would show as 2.
            for (int i = 0; i < pause.rootPanel.childCount; i++)
                if (pause.rootPanel.GetChild(i).gameObject.name == "ModPackSettings") count++;
            return count;
        }

        [Fact]
        public void LoadPutsSettingsButtonAboveExit()
        {
            Assert.Contains("ModPack 1.0.0 loaded", plugins.Log);
            Transform exit = NewPause().exitGameButton.transform;
            // The button expected is the sibling placed directly before the exit button in the
            // main panel.
            GameObject button = exit.parent.GetChild(exit.GetSiblingIndex() - 1).gameObject;
            Assert.Equal("Настройки модов", button.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
            // The label must carry no translation component, because the test expects the label's
            // text to be exactly the string given.
            Assert.Empty(button.GetComponentsInChildren<LanguageTextMeshController>(true));
        }

        [Fact]
        public void WindowOpensOnceAndBackReturnsToPauseMenu()
        {
            PauseScreenController pause = OpenWindow();
            string[] lines = Lines(pause);
            Assert.Equal("Настройки модов", lines[0]);
            // The asterisk comes from GameScreen marking a button whose label is not white, which
            // here is the selected first tab.
            Assert.Equal("[Хранилище]*  [Статистика]  [Уровни]  [Оптимизация]", lines[1]);
            Assert.Equal(ModPackPlugin.Tabs[0].note, lines[2]);
            Assert.EndsWith("[Назад]", lines[lines.Length - 1]);
            // Recorded as the pause screen's submenu, the window keeps the main panel hidden after a frame.
            pause.gameObject.SendMessage("Update");
            Assert.False(pause.mainPanel.gameObject.activeSelf);

            // Opening again while the window is open must not add a second window.
            SettingsMenu.Open(pause);
            Assert.Equal(1, Windows(pause));
            Assert.True(GameScreen.Click(pause.transform, "Назад"));
            Assert.Equal(0, Windows(pause));
            pause.gameObject.SendMessage("Update");
            Assert.True(pause.mainPanel.gameObject.activeSelf);

            // With no exit button to place against, AddPauseButton is expected to return null.
            pause.exitGameButton = null;
            Assert.Null(RoR2Ui.AddPauseButton(pause, "ModPackSettingsButton", "Настройки модов", null));
        }

        [Fact]
        public void TabShowsItsNoteAndSectionsOrNotLoaded()
        {
            PauseScreenController pause = OpenWindow();
            Assert.True(GameScreen.Click(pause.transform, "Уровни"));
            string[] lines = Lines(pause);
            Assert.Equal("[Хранилище]  [Статистика]  [Уровни]*  [Оптимизация]", lines[1]);
            Assert.Equal(ModPackPlugin.Tabs[2].note, lines[2]);
            Assert.Equal("Levels  (после перезапуска игры)", lines[3]);
            Assert.Contains("Experience  (после перезапуска игры)", lines.Skip(4));

            PluginInfo levelCaps = Chainloader.PluginInfos[ModPackPlugin.LevelCapsGuid];
            // Removing the entry makes the tab behave as if LevelCaps were not loaded. The shared
            // fixture is why it goes back in finally.
            Chainloader.PluginInfos.Remove(ModPackPlugin.LevelCapsGuid);
            try
            {
                Assert.True(GameScreen.Click(pause.transform, "Уровни"));
                Assert.Equal("Мод не загружен.", Lines(pause)[3]);
            }
            finally
            {
                Chainloader.PluginInfos[ModPackPlugin.LevelCapsGuid] = levelCaps;
            }
        }

        [Fact]
        public void ToggleFlipsValueAndSavesIt()
        {
            PauseScreenController pause = OpenWindow();
            ConfigEntryBase collect = Entry(ModPackPlugin.ItemVaultGuid, "Collect");
            // The current value is read first, since test order is not fixed and another run of
            // this toggle may already have flipped it.
            bool before = (bool)collect.BoxedValue;
            Assert.True(GameScreen.Click(pause.transform, "Collect"));
            Assert.Equal(!before, collect.BoxedValue);
            Assert.Contains("Collect  [" + (before ? "ВЫКЛ" : "ВКЛ") + "]", Lines(pause));
            string file = Path.Combine(Paths.ConfigPath, ModPackPlugin.ItemVaultGuid + ".cfg");
            Assert.Contains("Collect = " + (before ? "false" : "true"), File.ReadAllLines(file));
        }

        [Fact]
        public void FieldsParseClampAndRevert()
        {
            PauseScreenController pause = OpenWindow();
            Assert.True(GameScreen.Click(pause.transform, "Уровни"));
            // 5000 is above the MaxLevel range of 1 to 999 bound by LevelCaps, so it is clamped to
            // 999.
            Assert.True(GameScreen.Type(pause.transform, "MaxLevel", "5000"));
            Assert.Equal(999, Entry(ModPackPlugin.LevelCapsGuid, "MaxLevel").BoxedValue);
            Assert.Contains("MaxLevel  <999>", Lines(pause));

            // A comma decimal is expected to be accepted as 1.5, while "полтора" is not a number
            // and leaves 1.5 in place.
            Assert.True(GameScreen.Type(pause.transform, "Multiplier", "1,5"));
            Assert.Equal(1.5f, Entry(ModPackPlugin.LevelCapsGuid, "Multiplier").BoxedValue);
            Assert.True(GameScreen.Type(pause.transform, "Multiplier", "полтора"));
            Assert.Equal(1.5f, Entry(ModPackPlugin.LevelCapsGuid, "Multiplier").BoxedValue);
            // The field shows the value with a point, not the comma that was typed.
            Assert.Contains("Multiplier  <1.5>", Lines(pause));

            Assert.True(GameScreen.Click(pause.transform, "Хранилище"));
            // Mixed case must still reach ShareMode.Random.
            Assert.True(GameScreen.Type(pause.transform, "Share", "rANDOM"));
            Assert.Equal(ItemVaultPlugin.ShareMode.Random, Entry(ModPackPlugin.ItemVaultGuid, "Share").BoxedValue);

            // Text that can't become the setting's type, such as a colour, is refused and the field reverts.
            Chainloader.PluginInfos[ModPackPlugin.LagFixGuid].Instance.Config.Bind("Effects", "Tint", Color.white,
                new ConfigDescription(""));
            Assert.True(GameScreen.Click(pause.transform, "Оптимизация"));
            // The line is kept so that the field can be checked to show the same text after the
            // refused input.
            string shown = Lines(pause).First(line => line.StartsWith("Tint"));
            Assert.True(GameScreen.Type(pause.transform, "Tint", "red"));
            Assert.Equal(Color.white, Entry(ModPackPlugin.LagFixGuid, "Tint").BoxedValue);
            Assert.Contains(shown, Lines(pause));
        }

        [Fact]
        public void GuardedEntriesAndHelpLines()
        {
            string[] lines = Lines(OpenWindow());
            // Read-only reasons are looked up by GUID, section and key joined with slashes.
            string reason = ModPackPlugin.ReadOnly[ModPackPlugin.ItemVaultGuid + "/Admin/AdminMode"];
            // A read-only entry is drawn as its plain value followed by the reason, not as a
            // toggle.
            Assert.Contains("AdminMode  False  —  " + reason, lines);
            // Entries of the CommandQueue section are hidden, and so is its section header.
            Assert.DoesNotContain(lines, line => line.StartsWith("Queue"));
            Assert.DoesNotContain("CommandQueue", lines);
            // Each entry's description is expected as a line of its own.
            Assert.Contains(Entry(ModPackPlugin.ItemVaultGuid, "Collect").Description.Description, lines);
        }
    }
}
