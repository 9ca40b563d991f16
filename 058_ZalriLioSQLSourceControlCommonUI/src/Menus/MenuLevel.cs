/*
 * Menu placement: TopItem, the zero value, or SubItem.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Menus;

public enum MenuLevel
{
    TopItem,
    SubItem
}
