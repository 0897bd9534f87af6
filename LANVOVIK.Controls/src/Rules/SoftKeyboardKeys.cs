namespace LANVOVIK.Controls.Rules
{
    /// <summary>
    /// What a soft keyboard click asks for: a character, a backspace or closing the keyboard.
    /// </summary>
    public enum SoftKeyboardKeys
    {
        Key,
        Back,
        Close
    }
}
