/*
 * Builds modded UI inside the game's pause screen out of the screen's own objects. AddPauseButton
 * and CloneButton copy the exit button so new buttons share its look. OpenSubmenu lays a dimmed
 * overlay over the whole root panel, adds a padded, outlined box with a vertical layout, records
 * the overlay in the controller's private submenu slot, switches the visible panels and returns a
 * Submenu holding the box, the button template and the exit button's font. NewRect, Stretch and
 * Size are the small layout helpers the rest of the UI code uses to create and size
 * RectTransforms.
 */
using HarmonyLib;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameImprovement.Ui
{
    internal static class RoR2Ui
    {
        /// <summary>
        /// Shared palette: box background, secondary text, and header or selected-tab text.
        /// </summary>
        public static readonly Color BoxColor = new Color(0.09f, 0.1f, 0.12f, 0.96f);
        public static readonly Color MutedText = new Color(0.72f, 0.75f, 0.8f);
        public static readonly Color HeaderText = new Color(0.95f, 0.8f, 0.45f);

        /// <summary>
        /// Reflection handle to the controller's private submenu slot; when it is null, OpenSubmenu
        /// skips both reading and storing the slot.
        /// </summary>
        private static readonly System.Reflection.FieldInfo SubmenuField =
            AccessTools.Field(typeof(PauseScreenController), "submenuObject");

        // В RoR2 меню паузы один уровень подменю. Открыть новое можно только закрыв старое.

        public static GameObject AddPauseButton(PauseScreenController pause, string name, string label,
            UnityEngine.Events.UnityAction onClick)
        {
            GameObject exit = pause.exitGameButton;
            // With no exit button there is nothing to copy or position against, so the caller gets
            // null.
            if (exit == null) return null;
            GameObject button = CloneButton(exit, exit.transform.parent, label, onClick);
            button.name = name;
            // The clone is first appended as the last child; moving it to exit's index pushes exit
            // down one, e.g. exit at 3 of 5 children: the clone goes from 5 to 3 and exit moves to
            // 4, so the new button sits directly above exit.
            button.transform.SetSiblingIndex(exit.transform.GetSiblingIndex());
            return button;
        }

        public static Submenu OpenSubmenu(PauseScreenController pause, string name, Vector2 anchorMin, Vector2 anchorMax)
        {
            // Destroying whatever overlay the slot holds is how a second OpenSubmenu replaces the
            // first.
            GameObject previous = SubmenuField != null ? (GameObject)SubmenuField.GetValue(pause) : null;
            if (previous) Object.Destroy(previous);

            GameObject root = new GameObject(name, typeof(RectTransform));
            RectTransform rect = (RectTransform)root.transform;
            rect.SetParent(pause.rootPanel, false);
            Stretch(rect, Vector2.zero, Vector2.one);

            // At alpha 0.6 this Image dims the menu behind and, as a raycast target, catches
            // clicks outside the box.
            Image dim = root.AddComponent<Image>();
            dim.color = new Color(0f, 0f, 0f, 0.6f);

            RectTransform box = NewRect("Box", rect);
            // Anchors are fractions of the root panel, e.g. (0.1, 0.06) to (0.9, 0.94) gives a
            // centered box 80% wide and 88% tall.
            Stretch(box, anchorMin, anchorMax);
            box.gameObject.AddComponent<Image>().color = BoxColor;
            Outline outline = box.gameObject.AddComponent<Outline>();
            outline.effectColor = new Color(0.55f, 0.6f, 0.65f, 0.6f);
            outline.effectDistance = new Vector2(2f, -2f);

            // Children get the full inner width and their own preferred height, stacked top to
            // bottom 10 px apart; LayoutElements set by Size decide those heights.
            VerticalLayoutGroup layout = box.gameObject.AddComponent<VerticalLayoutGroup>();
            layout.padding = new RectOffset(24, 24, 18, 18);
            layout.spacing = 10f;
            layout.childControlWidth = true;
            layout.childControlHeight = true;
            layout.childForceExpandWidth = true;
            layout.childForceExpandHeight = false;

            // Storing root lets the next call find and destroy it; the panel switches then leave
            // the game menu panel, which holds the overlay, as the visible content.
            if (SubmenuField != null) SubmenuField.SetValue(pause, root);
            pause.pausePanel.gameObject.SetActive(false);
            pause.gameMenuPanel.gameObject.SetActive(true);
            pause.mainPanel.gameObject.SetActive(false);

            Submenu menu = new Submenu();
            menu.root = root;
            menu.box = box;
            menu.buttonTemplate = pause.exitGameButton;
            // У кнопки выхода шрифт из ассетов игры
            TMPro.TextMeshProUGUI template = pause.exitGameButton != null
                ? pause.exitGameButton.GetComponentInChildren<TMPro.TextMeshProUGUI>(true) : null;
            // Without a template text the font stays null and Submenu leaves its texts' default
            // font in place.
            menu.font = template != null ? template.font : null;
            return menu;
        }

        // Кнопка строится из шаблона кнопки RoR2 чтобы выглядеть как остальные кнопки

        public static GameObject CloneButton(GameObject template, Transform parent, string label,
            UnityEngine.Events.UnityAction onClick)
        {
            // Instantiate copies the whole hierarchy under parent, including its text,
            // localization components and click listeners.
            GameObject copy = Object.Instantiate(template, parent);
            // Компонент перевода обновил бы шаблонный текст обратно при смене языка
            foreach (LanguageTextMeshController language in copy.GetComponentsInChildren<LanguageTextMeshController>(true))
                Object.DestroyImmediate(language);
            SetButtonText(copy, label);

            UnityEngine.UI.Button button = copy.GetComponent<UnityEngine.UI.Button>();
            if (button != null)
            {
                // A fresh event drops every listener copied from the template, so the clone runs
                // only onClick and never the template's action.
                button.onClick = new UnityEngine.UI.Button.ButtonClickedEvent();
                if (onClick != null) button.onClick.AddListener(onClick);
            }
            // Forced active so the clone shows even when the template was inactive.
            copy.SetActive(true);
            return copy;
        }

        /// <summary>
        /// Writes label into every text under the button, inactive ones included.
        /// </summary>
        public static void SetButtonText(GameObject button, string label)
        {
            foreach (TMPro.TextMeshProUGUI text in button.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true))
                text.text = label;
        }

        /// <summary>
        /// Empty UI object; SetParent with false keeps local values instead of preserving world
        /// position.
        /// </summary>
        public static RectTransform NewRect(string name, Transform parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            RectTransform rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            return rt;
        }

        /// <summary>
        /// Zero offsets make the rect exactly its anchor box, so (0,0) to (1,1) fills the parent;
        /// scale is reset to 1.
        /// </summary>
        public static void Stretch(RectTransform rt, Vector2 min, Vector2 max)
        {
            rt.anchorMin = min;
            rt.anchorMax = max;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            rt.localScale = Vector3.one;
        }

        /// <summary>
        /// A negative argument leaves that axis alone, e.g. Size(go, 46, -1) fixes height 46 and
        /// lets the layout pick width. Equal min and preferred with zero flexible stop layout
        /// groups from stretching or shrinking that axis. An existing LayoutElement is reused.
        /// </summary>
        public static LayoutElement Size(GameObject go, float height, float width)
        {
            LayoutElement le = go.GetComponent<LayoutElement>();
            if (le == null) le = go.AddComponent<LayoutElement>();
            if (height >= 0f)
            {
                le.minHeight = height;
                le.preferredHeight = height;
                le.flexibleHeight = 0f;
            }
            if (width >= 0f)
            {
                le.minWidth = width;
                le.preferredWidth = width;
                le.flexibleWidth = 0f;
            }
            return le;
        }
    }
}
