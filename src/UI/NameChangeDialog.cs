/*
 * Checks a trimmed player name against the configured length limits and bad-word list. When the
 * error text ends up empty, it saves the name to the profile, flags the profile for saving and
 * closes. A bad word matches anywhere in the name once both are lower-cased and their look-alike
 * characters merged.
 */
using com.torvinex.pangolin.config;
using UnityEngine.UI;

public class NameChangeDialog : BaseDialog
{
    public InputField NameInput;
    public Text ErrorText;

    public void Submit()
    {
        string name = NameInput.text.Trim();
        ErrorText.text = Validate(name, GameConfigHandler.Instance.Data.NameConfig);
        if (ErrorText.text == "")
        {
            App.Instance.Profile.Name = name;
            App.Instance.ProfileUtil.NeedsSaving = true;
            Close();
        }
    }

    // The error to show, or null when the name keeps the rules.
    public static string Validate(string name, NameConfig rules)
    {
        if (name.Length < rules.MinimumCharacters)
        {
            return Lang.Tran("namechange-tooshort", "That name is too short.");
        }
        if (name.Length > rules.MaximumCharacters)
        {
            return Lang.Tran("namechange-toolong", "That name is too long.");
        }
        foreach (WordSanitizations badWord in rules.BadWords)
        {
            // Empty entries are skipped, since every string contains the empty string. With the
            // entry "0o", both "B0AT" and "boat" normalize to "b0at" and so match.
            if (badWord.word != "" && Normalize(name, rules).Contains(Normalize(badWord.word, rules)))
            {
                return Lang.Tran("namechange-badword", "Please choose another name.");
            }
        }
        return null;
    }

    // Lower case, with the characters of each EquivalentCharacters entry (e.g. "0o") made one.
    static string Normalize(string text, NameConfig rules)
    {
        text = text.ToLowerInvariant();
        foreach (string equivalents in rules.EquivalentCharacters)
        {
            // Index 0 holds the character that all the others in the entry are replaced by.
            for (int i = 1; i < equivalents.Length; i++)
            {
                text = text.Replace(equivalents[i], equivalents[0]);
            }
        }
        return text;
    }
}
