// Stand-ins for the four companion mods whose settings ModPack shows: each binds its config entries
// in Awake, as the real mods do, and does nothing else.
using BepInEx;
using BepInEx.Configuration;

namespace CompanionMods
{
    [BepInPlugin("com.dranodex.itemvault", "ItemVault", "1.0.0")]
    public class ItemVaultPlugin : BaseUnityPlugin
    {
        public enum ShareMode
        {
            Equal,
            Random
        }

        private void Awake()
        {
            Config.Bind("Vault", "Collect", true, new ConfigDescription("Собирать выпавшие предметы в хранилище."));
            Config.Bind("Vault", "Share", ShareMode.Equal, new ConfigDescription("Как раздавать предметы игрокам."));
            Config.Bind("Admin", "AdminMode", false, new ConfigDescription("Команды администратора для хоста."));
            Config.Bind("CommandQueue", "Queue", "", new ConfigDescription("Команды, ждущие хоста."));
        }
    }

    [BepInPlugin("com.dranodex.herostats", "HeroStats", "1.0.0")]
    public class HeroStatsPlugin : BaseUnityPlugin
    {
        private void Awake()
        {
            Config.Bind("Panel", "ShowPanel", true, new ConfigDescription("Показывать панель статистики."));
            Config.Bind("Tooltips", "ItemTooltips", true, new ConfigDescription("Подробные подсказки предметов."));
        }
    }

    [BepInPlugin("com.dranodex.levelcaps", "LevelCaps", "1.0.0")]
    public class LevelCapsPlugin : BaseUnityPlugin
    {
        private void Awake()
        {
            Config.Bind("Levels", "MaxLevel", 99, new ConfigDescription("Наибольший уровень героя.",
                new AcceptableValueRange<int>(1, 999)));
            Config.Bind("Experience", "Multiplier", 1f, new ConfigDescription("Множитель получаемого опыта.",
                new AcceptableValueRange<float>(0.1f, 10f)));
        }
    }

    [BepInPlugin("com.dranodex.lagfix", "LagFix", "1.0.0")]
    public class LagFixPlugin : BaseUnityPlugin
    {
        private void Awake()
        {
            Config.Bind("Effects", "ReduceEffects", true, new ConfigDescription("Меньше частиц и вспышек."));
        }
    }
}
