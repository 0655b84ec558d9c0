/*
 * Wraps one overlay opened by RoR2Ui.OpenSubmenu and creates content inside it. OpenSubmenu fills
 * the root, box, template and font fields; the factory methods then add labels, buttons, rows,
 * text inputs and a scroll list under a given parent and leave placement to that parent's layout
 * group. Text applies the game font and is reused by Title and Input, while buttons are clones of
 * the template. Close destroys the whole overlay; Clear empties one container so it can be
 * refilled.
 */
using RoR2.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameImprovement.Ui
{
    internal class Submenu
    {
        /// <summary>
        /// Callers also size tab and footer rows with this height so rows and buttons match.
        /// </summary>
        public const float ButtonHeight = 46f;

        public GameObject root;
        public RectTransform box;
        public GameObject buttonTemplate;
        public TMPro.TMP_FontAsset font;

        public void Close()
        {
            // Root holds the dim layer, box and every child, so one destroy removes the whole
            // window; a null root is ignored.
            if (root != null) Object.Destroy(root);
        }

        /// <summary>
        /// Labels wrap by default and are not raycast targets, so they never block clicks on
        /// buttons around them.
        /// </summary>
        public TMPro.TextMeshProUGUI Text(Transform parent, string text, float size,
            TMPro.TextAlignmentOptions align, Color color)
        {
            RectTransform rect = RoR2Ui.NewRect("Text", parent);
            TMPro.TextMeshProUGUI label = rect.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            if (font != null) label.font = font;
            label.text = text;
            label.fontSize = size;
            label.alignment = align;
            label.color = color;
            label.raycastTarget = false;
            label.enableWordWrapping = true;
            return label;
        }

        public TMPro.TextMeshProUGUI Title(string text)
        {
            // The title always goes into the box, fixed at 48 px high with width left to the
            // layout.
            TMPro.TextMeshProUGUI label = Text(box, text, 38f, TMPro.TextAlignmentOptions.Center, Color.white);
            RoR2Ui.Size(label.gameObject, 48f, -1f);
            return label;
        }

        // Кнопка из шаблона кнопки RoR2, с уменьшением текста без переноса

        public GameObject Button(Transform parent, string label, UnityEngine.Events.UnityAction onClick)
        {
            // Size fixes height at 46, then width goes to min and preferred 0 with flexible 1, so
            // buttons in one row share its spare width equally instead of keeping the template's
            // width.
            GameObject button = RoR2Ui.CloneButton(buttonTemplate, parent, label, onClick);
            LayoutElement le = RoR2Ui.Size(button, ButtonHeight, -1f);
            le.minWidth = 0f;
            le.preferredWidth = 0f;
            le.flexibleWidth = 1f;
            // Every text in the clone, inactive ones included, gets auto sizing between 12 and 20.
            foreach (TMPro.TextMeshProUGUI text in button.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true))
            {
                text.enableAutoSizing = true;
                text.fontSizeMin = 12f;
                text.fontSizeMax = 20f;
                text.enableWordWrapping = false;
            }
            return button;
        }

        /// <summary>
        /// Children fill the row's fixed height but keep their own preferred widths, laid out left
        /// to right 10 px apart and centered vertically; width comes from the parent.
        /// </summary>
        public RectTransform Row(Transform parent, float height)
        {
            RectTransform row = RoR2Ui.NewRect("Row", parent);
            RoR2Ui.Size(row.gameObject, height, -1f);
            HorizontalLayoutGroup layout = row.gameObject.AddComponent<HorizontalLayoutGroup>();
            layout.spacing = 10f;
            layout.childControlWidth = true;
            layout.childControlHeight = true;
            layout.childForceExpandWidth = false;
            layout.childForceExpandHeight = true;
            layout.childAlignment = TextAnchor.MiddleLeft;
            return row;
        }

        // Поле ввода на том же шрифте TMP_FontAsset, что у текста RoR2

        public TMPro.TMP_InputField Input(Transform parent, string value, float width,
            UnityEngine.Events.UnityAction<string> onEndEdit)
        {
            // The host is both background and click target; a negative width adds flexible 1 so
            // the field takes all spare row width, otherwise Size fixes the width.
            RectTransform host = RoR2Ui.NewRect("Input", parent);
            Image image = host.gameObject.AddComponent<Image>();
            image.color = new Color(0.02f, 0.03f, 0.04f, 0.9f);
            Outline outline = host.gameObject.AddComponent<Outline>();
            outline.effectColor = new Color(0.45f, 0.5f, 0.55f, 0.7f);
            LayoutElement size = RoR2Ui.Size(host.gameObject, 40f, width);
            if (width < 0f) size.flexibleWidth = 1f;

            RectTransform area = RoR2Ui.NewRect("Text Area", host);
            RoR2Ui.Stretch(area, Vector2.zero, Vector2.one);
            // Insets of 10 px at the sides and 4 px top and bottom; RectMask2D clips text scrolled
            // past them.
            area.offsetMin = new Vector2(10f, 4f);
            area.offsetMax = new Vector2(-10f, -4f);
            area.gameObject.AddComponent<RectMask2D>();

            // Created empty; the field fills it from value below.
            TMPro.TextMeshProUGUI text = Text(area, "", 20f, TMPro.TextAlignmentOptions.MidlineLeft, Color.white);
            text.enableWordWrapping = false;
            RoR2Ui.Stretch(text.rectTransform, Vector2.zero, Vector2.one);

            // The input field is added after its viewport and text exist, then wired to them;
            // targetGraphic lets the background show its state tint.
            TMPro.TMP_InputField field = host.gameObject.AddComponent<TMPro.TMP_InputField>();
            field.textViewport = area;
            field.textComponent = text;
            if (font != null) field.fontAsset = font;
            field.pointSize = 20f;
            field.targetGraphic = image;
            // A null value becomes an empty field.
            field.text = value ?? "";
            if (onEndEdit != null) field.onEndEdit.AddListener(onEndEdit);
            return field;
        }

        // Список с вертикальной прокруткой, возвращает контейнер для строк

        public RectTransform ScrollList(Transform parent)
        {
            // Takes the leftover height in the parent's vertical layout, never less than 120 px,
            // and clips rows outside it.
            RectTransform scroll = RoR2Ui.NewRect("Scroll", parent);
            LayoutElement flex = scroll.gameObject.AddComponent<LayoutElement>();
            flex.flexibleHeight = 1f;
            flex.minHeight = 120f;
            scroll.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.35f);
            scroll.gameObject.AddComponent<RectMask2D>();
            ScrollRect rect = scroll.gameObject.AddComponent<ScrollRect>();
            rect.horizontal = false;
            // Only vertical scrolling, clamped so dragging stops at either end.
            rect.movementType = ScrollRect.MovementType.Clamped;
            rect.scrollSensitivity = 40f;

            RectTransform content = RoR2Ui.NewRect("Content", scroll);
            // Anchored to the top edge with a top pivot, so added rows grow the content downward
            // and the view starts at the first row.
            content.anchorMin = new Vector2(0f, 1f);
            content.anchorMax = new Vector2(1f, 1f);
            content.pivot = new Vector2(0.5f, 1f);
            content.offsetMin = Vector2.zero;
            content.offsetMax = Vector2.zero;
            VerticalLayoutGroup layout = content.gameObject.AddComponent<VerticalLayoutGroup>();
            layout.padding = new RectOffset(16, 16, 10, 14);
            layout.spacing = 4f;
            layout.childControlWidth = true;
            layout.childControlHeight = true;
            layout.childForceExpandWidth = true;
            layout.childForceExpandHeight = false;
            // The fitter sets content height to the layout's preferred height; that height beyond
            // the viewport is what ScrollRect scrolls.
            ContentSizeFitter fitter = content.gameObject.AddComponent<ContentSizeFitter>();
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            rect.content = content;
            rect.viewport = scroll;
            return content;
        }

        /// <summary>
        /// Destroy takes effect at end of frame, so childCount stays the same during the walk and
        /// each index stays valid.
        /// </summary>
        public static void Clear(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--)
                Object.Destroy(parent.GetChild(i).gameObject);
        }
    }
}
