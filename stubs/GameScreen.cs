// Stand-in for what the game draws and for a player's input: the screen as lines of text, a click
// on a button and typing into a field, found on the screen as a player would find them.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RoR2.UI
{
    public static class GameScreen
    {
        // Each active object in order, one a line; what a row (HorizontalLayoutGroup) holds goes on one line.
        public static string Draw(Transform root)
        {
            List<string> lines = new List<string>();
            Draw(root, lines, null);
            return string.Join("\n", lines);
        }

        private static void Draw(Transform node, List<string> lines, List<string> row)
        {
            GameObject go = node.gameObject;
            if (!go.activeSelf) return;
            string shown = Shown(go);
            if (shown != null)
            {
                (row ?? lines).Add(shown);
                return;
            }
            List<string> inner = row == null && go.GetComponent<HorizontalLayoutGroup>() != null ? new List<string>() : row;
            for (int i = 0; i < node.childCount; i++)
                Draw(node.GetChild(i), lines, inner);
            if (inner != row && inner.Count > 0) lines.Add(string.Join("  ", inner));
        }

        // A button as [label], marked * when its label is not white; a field as <text>; rich text tags dropped.
        private static string Shown(GameObject go)
        {
            TextMeshProUGUI text = go.GetComponentInChildren<TextMeshProUGUI>(true);
            if (go.GetComponent<Button>() != null)
                return "[" + text.text + "]" + (text.color.Equals(Color.white) ? "" : "*");
            TMP_InputField field = go.GetComponent<TMP_InputField>();
            if (field != null) return "<" + field.text + ">";
            if (go.GetComponent<TextMeshProUGUI>() == null) return null;
            return Regex.Replace(text.text, "<[^>]*>", "");
        }

        // The active button with this label, or else the button on the row that this text starts.
        public static bool Click(Transform root, string label)
        {
            Button found = null;
            foreach (GameObject go in Active(root))
            {
                Button button = go.GetComponent<Button>();
                if (button != null && go.GetComponentInChildren<TextMeshProUGUI>(true).text == label)
                {
                    found = button;
                    break;
                }
            }
            GameObject row = found == null ? Row(root, label) : null;
            if (row != null) found = row.GetComponentInChildren<Button>(true);
            if (found == null) return false;
            found.onClick.Invoke();
            return true;
        }

        // Typing into the field on the row that this key starts, then ending the edit.
        public static bool Type(Transform root, string key, string value)
        {
            GameObject row = Row(root, key);
            TMP_InputField field = row != null ? row.GetComponentInChildren<TMP_InputField>(true) : null;
            if (field == null) return false;
            field.text = value;
            field.onEndEdit.Invoke(value);
            return true;
        }

        private static GameObject Row(Transform root, string first)
        {
            foreach (GameObject go in Active(root))
            {
                TextMeshProUGUI text = go.GetComponentInChildren<TextMeshProUGUI>(true);
                if (go.GetComponent<HorizontalLayoutGroup>() != null && text != null && text.text == first) return go;
            }
            return null;
        }

        private static IEnumerable<GameObject> Active(Transform node)
        {
            if (!node.gameObject.activeSelf) yield break;
            yield return node.gameObject;
            for (int i = 0; i < node.childCount; i++)
                foreach (GameObject go in Active(node.GetChild(i)))
                    yield return go;
        }
    }
}
