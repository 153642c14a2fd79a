/*
 * Puts a localized string into whichever text component sits on the same object, refreshing it
 * each time the object is enabled. SetText picks the ID and looks up the string through XmlRead.
 * It switches TextMeshPro fonts to the Chinese font only when Chinese is active and the string is
 * not an English fallback. It then writes the string to the detected component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class XmlText : MonoBehaviour
{
    public enum type : byte {
        None = 0,
        Text = 1,
        TextMesh = 2,
        TextMeshPro = 3,
        TextMeshProUI = 4
    }

    type textType;
    /// <summary>
    /// Stays false when no text component is found, so detection is retried on each SetText.
    /// </summary>
    bool FoundTextComponent { get { return textType != type.None; } }

    public bool sisters;
    public string ID;
    public string amelieID;
    public string laerkeID;
    public string CurrentString;

    public Text text;
    public TextMesh textMesh;
    public TextMeshPro textMeshPro;
    public TextMeshProUGUI textMeshProUI;

    bool setDefault;
    TMP_FontAsset defaultFont;
    TMP_FontAsset currentFont;

    void OnEnable() {
        SetText();
    }

    /// <summary>
    /// The checks run in order and later matches win, so a TextMeshProUGUI is preferred when
    /// several components are present. The TextMeshPro font found here is kept as defaultFont, used
    /// when switching back from the Chinese font.
    /// </summary>
    public void GetTextComponents() {
        if ((text = GetComponent<Text>()) != null) {
            textType = type.Text;
        }
        if ((textMesh = GetComponent<TextMesh>()) != null) {
            textType = type.TextMesh;
        }
        if((textMeshPro = GetComponent<TextMeshPro>()) != null) {
            textType = type.TextMeshPro;
            defaultFont = currentFont = textMeshPro.font;
        }
        if ((textMeshProUI = GetComponent<TextMeshProUGUI>()) != null) {
            textType = type.TextMeshProUI;
            defaultFont = currentFont = textMeshProUI.font;
        }
    }

    public void SetText()
    {
        var textID = GetID();
        if (string.IsNullOrEmpty(textID)) return;

        if (!FoundTextComponent) GetTextComponents();
        
        // Reset before each lookup, because XmlRead calls SetDefault only when it falls back to
        // English.
        setDefault = false;
        CurrentString = XmlRead.GetText(textID, SetDefault);

        bool chineseActive = !setDefault && LanguageSet.IsActive(LanguageSet.Language.Chinese);

        bool chineseTmpUsed = currentFont == XmlRead.ChineseFont;
        if (chineseActive != chineseTmpUsed)
        {
            currentFont = chineseActive ? XmlRead.ChineseFont : defaultFont;
            // Only the two TextMeshPro types get their font changed. Text and TextMesh keep their
            // own font.
            switch (textType)
            {
                case type.TextMeshPro: textMeshPro.font = currentFont; break;
                case type.TextMeshProUI: textMeshProUI.font = currentFont; break;
            }
        }

        switch (textType) {
            case type.Text:
                text.text = CurrentString;
                break;
            case type.TextMesh:
                textMesh.text = CurrentString;
                break;
            case type.TextMeshPro:
                textMeshPro.text = CurrentString;
                break;
            case type.TextMeshProUI:
                textMeshProUI.text = CurrentString;
                break;
        }
    }

    void SetDefault()
    {
        setDefault = true;
    }

    string GetID() {
        if (sisters) return SisterSet.Amalie ? amelieID : laerkeID;
        return ID;
    }
}
