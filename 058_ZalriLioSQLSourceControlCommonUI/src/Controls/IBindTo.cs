/*
 * Write-only binding: callers push a value of type T in through BoundValue and cannot read it
 * back.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls;

internal interface IBindTo<T>
{
    T BoundValue { set; }
}
