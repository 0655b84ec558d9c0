/*
 * Plays the host around the plug-ins. It points the config folder at BepInEx/config under the
 * working directory, loads the four companion plug-ins and then ModPack, builds a pause screen and
 * prints it as text. Each input line then becomes a click or a typing through GameScreen. Only
 * when the target is found does an Update message go to the pause screen, and the screen is
 * printed again under the command.
 */
using System;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using CompanionMods;
using ModPack;
using RoR2.UI;
using UnityEngine;

namespace Example
{
    // Does the host's part: loads the plugins, opens the pause screen and takes a player's input,
    // one command a line: "click LABEL" or "type KEY VALUE".
    internal static class Program
    {
        private static void Main()
        {
            // This must come before Load, because each plug-in's base constructor builds its .cfg
            // path from this folder.
            Paths.ConfigPath = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
            Chainloader.Load(typeof(ItemVaultPlugin), typeof(HeroStatsPlugin), typeof(LevelCapsPlugin),
                typeof(LagFixPlugin), typeof(ModPackPlugin));
            PauseScreenController pause = new GameObject("PauseScreen").AddComponent<PauseScreenController>();
            Console.WriteLine(GameScreen.Draw(pause.transform));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Splitting into at most two parts keeps the rest whole. "type MaxLevel 5000"
                // gives "type" and "MaxLevel 5000", so typed holds "MaxLevel" and "5000", and a
                // click label keeps its spaces.
                string[] words = line.Trim().Split(' ', 2);
                string[] typed = words.Length > 1 ? words[1].Split(' ', 2) : new string[0];
                bool done;
                if (words[0] == "click" && words.Length > 1) done = GameScreen.Click(pause.transform, words[1]);
                else if (words[0] == "type" && typed.Length > 1) done = GameScreen.Type(pause.transform, typed[0], typed[1]);
                else
                {
                    Console.WriteLine("Неизвестная команда: " + line + " (click LABEL или type KEY VALUE)");
                    continue;
                }
                if (!done)
                {
                    Console.WriteLine("Нет на экране: " + (words[0] == "type" ? typed[0] : words[1]));
                    continue;
                }
                pause.gameObject.SendMessage("Update");
                Console.WriteLine("---- " + line);
                Console.WriteLine(GameScreen.Draw(pause.transform));
            }
        }
    }
}
