/*
 * BepInEx plugin that adds a mod settings entry to the game's pause screen and holds the tables
 * the settings window reads. Awake stores the instance and has Harmony run a postfix after each
 * PauseScreenController.Awake, which adds the button that opens SettingsMenu. Tabs fixes which
 * plugins get a tab and in what order, while ReadOnly, Hidden and NeedsRestart are keyed by
 * GUID/section/key or GUID/section strings that SettingsMenu builds the same way.
 */
using System.Collections.Generic;
using BepInEx;
using HarmonyLib;
using RoR2.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ModPack
{
    /// <summary>
    /// Hard dependencies make BepInEx load these four plugins first and skip this one if any is
    /// absent.
    /// </summary>
    [BepInDependency(LevelCapsGuid, BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency(ItemVaultGuid, BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency(LagFixGuid, BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency(HeroStatsGuid, BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    public class ModPackPlugin : BaseUnityPlugin
    {
        public const string PluginGuid = "com.dranodex.modpack";
        public const string PluginName = "ModPack";
        public const string PluginVersion = "1.0.0";

        public const string ItemVaultGuid = "com.dranodex.itemvault";
        public const string HeroStatsGuid = "com.dranodex.herostats";
        public const string LevelCapsGuid = "com.dranodex.levelcaps";
        public const string LagFixGuid = "com.dranodex.lagfix";

        /// <summary>
        /// Array order is the tab button order and index in SettingsMenu; entry 0 is shown when the
        /// window opens.
        /// </summary>
        internal static readonly ModTab[] Tabs =
        {
            new ModTab { guid = ItemVaultGuid, title = "Хранилище", note = "ItemVault. Сбор и раздача работают по настройкам хоста." },
            new ModTab { guid = HeroStatsGuid, title = "Статистика", note = "HeroStats. Панель, подсказки предметов, золото больше 2 млрд." },
            new ModTab { guid = LevelCapsGuid, title = "Уровни", note = "LevelCaps. Разделы Levels и Experience применяются после перезапуска игры." },
            new ModTab { guid = LagFixGuid, title = "Оптимизация", note = "LagFix. Применяется сразу." },
        };

        // Параметры которые нельзя менять из меню

        internal static readonly Dictionary<string, string> ReadOnly = new Dictionary<string, string>
        {
            { ItemVaultGuid + "/Admin/AdminMode", "включается в «Хранилище → Настройки» (только хост, с подтверждением)" },
        };

        /// <summary>
        /// Listed entries are left out of the list entirely, while ReadOnly entries still show
        /// their value and the reason text instead of an editor.
        /// </summary>
        internal static readonly HashSet<string> Hidden = new HashSet<string>
        {
            ItemVaultGuid + "/CommandQueue/Queue",
        };

        // Параметры, для которых нужен перезапуск игры, помечаются в меню

        internal static readonly HashSet<string> NeedsRestart = new HashSet<string>
        {
            LevelCapsGuid + "/Levels",
            LevelCapsGuid + "/Experience",
        };

        /// <summary>
        /// Set in Awake; the static postfix logs through it and skips logging while it is null.
        /// </summary>
        internal static ModPackPlugin Instance;

        private void Awake()
        {
            Instance = this;
            // The postfix receives the controller as __instance by Harmony's parameter naming
            // rule.
            Harmony harmony = new Harmony(PluginGuid);
            harmony.Patch(
                AccessTools.Method(typeof(PauseScreenController), "Awake"),
                postfix: new HarmonyMethod(typeof(ModPackPlugin), nameof(PauseAwakePostfix)));
            Logger.LogInfo(PluginName + " " + PluginVersion + " loaded");
        }

        private static void PauseAwakePostfix(PauseScreenController __instance)
        {
            // Errors are logged, not rethrown, so the pause screen's own Awake still completes.
            try
            {
                PauseScreenController pause = __instance;
                // The lambda captures this controller, so the button opens the window on the pause
                // screen it belongs to.
                GameImprovement.Ui.RoR2Ui.AddPauseButton(pause, "ModPackSettingsButton",
                    "Настройки модов", () => SettingsMenu.Open(pause));
            }
            catch (System.Exception e)
            {
                if (Instance != null) Instance.Logger.LogError("Не удалось добавить кнопку в меню паузы: " + e);
            }
        }

        /// <summary>
        /// guid selects the plugin and prefixes the table keys; title labels the tab button; note
        /// is shown under the tab row.
        /// </summary>
        internal class ModTab
        {
            public string guid;
            public string title;
            public string note;
        }
    }
}
