namespace COM.XmlOperate
{
    /// <summary>
    /// The control a grid column shows its value in.
    /// </summary>
    public enum ColType
    {
        TextBlock,
        Button,
        CheckBox,
        TextBox
    }
}
