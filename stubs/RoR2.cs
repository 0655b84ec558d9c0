// Stand-in for the game's pause screen (RoR2.UI). Awake builds what the game's prefab holds: the
// root panel, the pause, game-menu and main panels, and the main panel's resume and exit buttons.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RoR2.UI
{
    public class PauseScreenController : MonoBehaviour
    {
        public RectTransform rootPanel;
        public RectTransform pausePanel;
        public RectTransform gameMenuPanel;
        public RectTransform mainPanel;
        public GameObject exitGameButton;

        // The open submenu; the game reads it by this name only.
        private GameObject submenuObject = null;

        private void Awake()
        {
            TMP_FontAsset font = new TMP_FontAsset();
            rootPanel = Panel("RootPanel", transform);
            pausePanel = Panel("PausePanel", rootPanel);
            Label(pausePanel, "ПАУЗА", font);
            gameMenuPanel = Panel("GameMenuPanel", rootPanel);
            mainPanel = Panel("MainPanel", gameMenuPanel);
            Label(Panel("ResumeButton", mainPanel, typeof(Image), typeof(Button)), "Продолжить", font);
            exitGameButton = Panel("ExitGameButton", mainPanel, typeof(Image), typeof(Button)).gameObject;
            Label(exitGameButton.transform, "Выйти в меню", font);
        }

        // Once the submenu is gone, the pause menu shows again.
        private void Update()
        {
            if (submenuObject) return;
            pausePanel.gameObject.SetActive(true);
            mainPanel.gameObject.SetActive(true);
        }

        private static RectTransform Panel(string name, Transform parent, params System.Type[] components)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            foreach (System.Type type in components) go.AddComponent(type);
            return (RectTransform)go.transform;
        }

        private static void Label(Transform parent, string text, TMP_FontAsset font)
        {
            RectTransform label = Panel("Text", parent, typeof(LanguageTextMeshController));
            TextMeshProUGUI tmp = label.gameObject.AddComponent<TextMeshProUGUI>();
            tmp.text = text;
            tmp.font = font;
        }
    }

    // The game's translation of a label; its token is not needed here.
    public class LanguageTextMeshController : MonoBehaviour
    {
    }
}
