namespace GameUI
{
    /// <summary>
    /// A screen area that is pressed while a pointer is held on it.
    /// </summary>
    public class SimpleRepeatArea : SimpleRepeatButton
    {
    }
}
