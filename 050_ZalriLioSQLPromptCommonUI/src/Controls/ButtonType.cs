namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    /// <summary>
    /// How a FlatButton behaves: a plain button, a drop-down menu, a button with a drop-down arrow,
    /// or a toggle drawn as a check box or radio button.
    /// </summary>
    public enum ButtonType
    {
        Button,
        DropDownMenu,
        ButtonAndDropDown,
        CheckBox,
        RadioButton
    }
}
