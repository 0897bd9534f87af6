namespace LANVOVIK.Controls.Model
{
    /// <summary>
    /// Which area is shown: the upper, the lower or both (AreaConverter).
    /// </summary>
    public enum AreaMode
    {
        Up,
        Down,
        UpDown
    }
}
