using System.ComponentModel;
using System.Windows.Forms;
using System;
using System.Runtime.CompilerServices;
using ZalriLio.SQLToolsUI.Synchronization;

/// <summary>
/// A base control whose validation handlers are added and removed explicitly, so a parent page can
/// forward its own subscribers to it.
/// </summary>
internal class ValidationNotifyingControl : UserControl
{
    private EventHandler<ValidationChangedEventArgs> onValidationChanged;
    private IContainer components;

    /// <summary>
    /// Adds a handler that gets triggered when the valid state of the panel is changed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void AddValidationChangedHandler(EventHandler<ValidationChangedEventArgs> handler)
    {
        this.onValidationChanged += handler;
    }

    /// <summary>
    /// Removes a handler that gets triggered when the valid state of the panel is changed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RemoveValidationChangedHandler(EventHandler<ValidationChangedEventArgs> handler)
    {
        this.onValidationChanged -= handler;
    }

    public ValidationNotifyingControl() 
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Called when the panel determines that it has changed its valid state.
    /// </summary>
    protected void RaiseValidationChanged(bool isValid)
    {
        // A null check with no subscribers means raising is a no-op; the field is read twice, so a
        // concurrent remove between the reads is not guarded against.
        if (onValidationChanged != null)
        {
            onValidationChanged(this, new ValidationChangedEventArgs(isValid));
        }
    }
    
    
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();

        this.AutoScaleMode = AutoScaleMode.Font;
    }
}
