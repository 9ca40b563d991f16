/*
 * Runs a cancellable background operation and shows its result in a hosted control, with a spinner
 * and a cover overlay while loading and on failure. StartOperation cancels any running operation,
 * disposes the old value, issues a fresh request token and queues InvokeOperation on a worker
 * pool. Status messages and results are marshalled to the UI thread and applied only if their
 * token is still current. This lets a superseded operation finish harmlessly, and its value is
 * disposed instead of shown. The lock guards the current operation, the token and the held value.
 * Values that implement IDisposable are owned by this control until RelinquishValue hands them
 * out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using Ninject;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.Controls.Events;
using ZalriLio.Shared.Controls.Spinner;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    [DesignerCategory("")]
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal abstract class CancellableControl<T, TBindableControl> : UserControl
        where T : class
        where TBindableControl : Control, IBindTo<T>, new()
    {
        /// <summary>
        /// Raised on the UI thread after the hosted control is bound but before Value is updated,
        /// so handlers can still set a cover message.
        /// </summary>
        internal event EventHandler<EventArg<T>> BoundValueChanging;
        internal event EventHandler<EventArgs> BoundValueChanged;

        private static readonly ILogger s_Logger = LogManager.GetLogger<CancellableControl<T, TBindableControl>>();

        private readonly CancellableCoverControl m_CoverControl;
        private readonly Spinner m_Spinner;
        private readonly SpinnyWidget m_SpinnyWidget;

        private ICancellableOperation<T> m_CurrentOperation;
        private readonly object m_CurrentOperationLock = new object();
        /// <summary>
        /// Identity token for the latest request. A result or status is applied only when it
        /// carries this exact object, and a null token means no operation is running.
        /// </summary>
        private object m_CurrentOperationRequestToken;
        private int m_CoverOffsetLeft = -2;
        private int m_CoverOffsetTop = 19;
        private T m_Value;

        protected CancellableControl()
        {
            // Forces a window handle to exist so worker threads can Invoke onto this control even
            // before it has been shown.
            CreateHandle();

            m_CoverControl = new CancellableCoverControl();
            m_Spinner = new Spinner();
            m_SpinnyWidget = new SpinnyWidget
            {
                BackColor = m_CoverControl.BackColor,
                CoverControl = m_CoverControl,
                SpinnerDrawer = m_Spinner,
                FractionalPositionOfSpinner = 3
            };

            SuspendLayout();

            BindableControl = new TBindableControl
            {
                Dock = DockStyle.Fill,
                Name = "m_" + typeof(TBindableControl).Name,
                Visible = true,
            };

            // The cover tracks the hosted control, so any move or resize recomputes its bounds.
            BindableControl.LocationChanged += CancellableControlLocationOrSizeChanged;
            BindableControl.SizeChanged += CancellableControlLocationOrSizeChanged;

            Controls.Add(BindableControl);
            Controls.Add(m_CoverControl);
            Controls.Add(m_SpinnyWidget);

            ResumeLayout(false);
        }

        internal TBindableControl BindableControl { get; }

        protected int CoverOffsetLeft
        {
            set
            {
                m_CoverOffsetLeft = value;
                RepositionCancellableControl();
            }
        }

        protected int CoverOffsetTop
        {
            set
            {
                m_CoverOffsetTop = value;
                RepositionCancellableControl();
            }
        }

        private void CancellableControlLocationOrSizeChanged(object sender, EventArgs e)
        {
            RepositionCancellableControl();
        }

        private void RepositionCancellableControl()
        {
            var cancellableControlLocation = BindableControl.Location;
            var cancellableControlMargin = BindableControl.Margin;
            var cancellableControlSize = BindableControl.Size;

            // The Location (above) and Margin/Size (below) are all in the designer's logical
            // coordinates, independent of DPI. So no DPI-specific adjustments needed here!
            cancellableControlMargin.Left += m_CoverOffsetLeft;
            cancellableControlMargin.Top += m_CoverOffsetTop;
            m_CoverControl.Location = new Point(
                cancellableControlLocation.X + cancellableControlMargin.Left,
                cancellableControlLocation.Y + cancellableControlMargin.Top);
            m_CoverControl.Size = new Size(
                cancellableControlSize.Width - cancellableControlMargin.Horizontal,
                cancellableControlSize.Height - cancellableControlMargin.Vertical);
            m_SpinnyWidget.PerformLayout();
        }

        /// <summary>
        /// An empty message clears the cover and sends it behind the hosted control. Any other text
        /// raises it over the control.
        /// </summary>
        internal void SetCoverMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                m_CoverControl.SetMessage(string.Empty);
                m_CoverControl.SendToBack();
            }
            else
            {
                m_CoverControl.SetMessage(message);
                m_CoverControl.BringToFront();
            }
        }

        internal void SetLinkClickedAction(LinkLabelLinkClickedEventHandler onLinkClicked)
        {
            m_CoverControl.SetLinkClickedAction(onLinkClicked);
        }

        internal void StartOperation(ICancellableOperation<T> operation)
        {
            // Re-enters itself on the UI thread, so the cover, spinner and token are only touched
            // from there.
            if (InvokeRequired)
            {
                MethodInvoker invoker = () => StartOperation(operation);
                Invoke(invoker);
                return;
            }

            lock (m_CurrentOperationLock)
            {
                // Cancels the previous operation before the token is replaced. If that operation
                // still returns, its token no longer matches and its value is disposed rather than
                // shown.
                m_CurrentOperation?.CancelOperation();
                m_CurrentOperation = operation;

                if (m_Value != null)
                    DisposePreviousValue();

                if (m_CurrentOperation != null)
                {
                    SetBindableControlEnabledStatus(false);
                    m_SpinnyWidget.Spin = true;
                    SetCoverMessage(string.Empty);

                    // A fresh object per request, captured by the worker closure, tells this run
                    // apart from every other run.
                    var newRequestToken = new object();
                    m_CurrentOperationRequestToken = newRequestToken;
                    var threadPool = new ThreadPool(NinjectExtensions.ServiceLocator.Get<IBackgroundErrorReporter>());
                    threadPool.QueueUserWorkItem(() => InvokeOperation(operation, newRequestToken));
                }
                else
                {
                    // With no operation, the token becomes null, so IsCurrent(null) holds. The
                    // null result is then applied at once, leaving the hosted control disabled and
                    // unbound.
                    m_CurrentOperationRequestToken = null;
                    HandleResult(m_CurrentOperationRequestToken, default(T));
                }
            }
        }

        /// <summary>
        /// Transfers ownership of the value to the caller. Clearing m_Value first stops
        /// StartOperation(null) from disposing it.
        /// </summary>
        internal T RelinquishValue()
        {
            var value = m_Value;
            m_Value = null;
            StartOperation(null);
            return value;
        }

        /// <summary>
        /// Runs on a worker thread. Each status event is tagged with this run's token, so only the
        /// current run updates the spinner text.
        /// </summary>
        private void InvokeOperation(ICancellableOperation<T> operation, object token)
        {
            if (operation == null)
                return;
            StatusEventHandler statusHandler = (sender, e) => HandleStatus(token, e);
            try
            {
                operation.Status += statusHandler;
                ErrorDialog.Reporter.DoWithObviousExceptionsRethrowAll(delegate
                {
                    var value = operation.Invoke();
                    // If the result cannot be applied, for example because the token is stale and
                    // HandleResult throws OperationCanceledException, the value is disposed here
                    // and the error propagates.
                    try
                    {
                        HandleResult(token, value);
                    }
                    catch
                    {
                        DisposeValue(value);
                        // propagate to synchronous caller - no further wrapping is necessary
                        throw;
                    }
                });
            }
            catch (OperationCanceledException e)
            {
                s_Logger.Info(e, "Operation was cancelled");
                HandleResult(token, e);
            }
            catch (Exception e)
            {
                s_Logger.Error(e, "An exception occurred whilst performing an operation");
                HandleResult(token, e);
            }
            finally
            {
                operation.Status -= statusHandler;
            }
        }

        private void HandleStatus(object sender, StatusEventArgs e)
        {
            var token = sender;
            var message = e.Message;

            if (string.IsNullOrEmpty(message))
                return;

            InvokeIfNotDisposed(() =>
            {
                lock (m_CurrentOperationLock)
                {
                    if (IsCurrent(token))
                        m_SpinnyWidget.SpinText = message;
                }
            });
        }

        private void HandleResult(object token, Exception exception)
        {
            InvokeIfNotDisposed(() =>
            {
                lock (m_CurrentOperationLock)
                {
                    // Clears the current operation with a null value, then shows the exception on
                    // the raised cover.
                    if (IsCurrent(token))
                    {
                        HandleCurrentResultInner(token, null);
                        m_CoverControl.SetException(exception);
                        m_CoverControl.BringToFront();
                    }
                }
            });
        }

        /// <summary>
        /// A stale token throws out of the UI delegate back to InvokeOperation, where the value is
        /// disposed. The handled flag covers the other case: the control was disposed and the
        /// delegate never ran, so the value is disposed here.
        /// </summary>
        private void HandleResult(object token, T value)
        {
            var handled = false;
            InvokeIfNotDisposed(() =>
            {
                lock (m_CurrentOperationLock)
                {
                    if (!IsCurrent(token))
                        throw new OperationCanceledException();
                    HandleCurrentResultInner(token, value);
                    handled = true;
                }
            });
            if (!handled)
                DisposeValue(value);
        }

        private void HandleCurrentResultInner(object token, T value)
        {
            if (InvokeRequired)
            {
                MethodInvoker invoker = () => HandleCurrentResultInner(token, value);
                Invoke(invoker);
                return;
            }

            // Callers hold the lock, and the lock is re-entrant on the same thread, so this check
            // re-reads the token under it.
            if (!IsCurrent(token))
                throw new InvalidOperationException(
                    "Must be called with a current value in the m_CurrentOperationLock");

            m_CurrentOperation = null;
            // A null token means no operation supplied a value, so the control is left disabled.
            SetBindableControlEnabledStatus(token != null);
            BindableControl.BoundValue = value;
            m_SpinnyWidget.Spin = false;
            BoundValueChanging?.Invoke(this, new EventArg<T>(value));
            m_Value = value;

            BoundValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subclasses can override this to keep the hosted control usable while loading.
        /// </summary>
        protected virtual void SetBindableControlEnabledStatus(bool enabled)
        {
            BindableControl.Enabled = enabled;
        }

        private bool IsCurrent(object token)
        {
            lock (m_CurrentOperationLock)
                return m_CurrentOperationRequestToken == token;
        }

        [UsedImplicitly]
        internal T Value
        {
            get
            {
                lock (m_CurrentOperationLock)
                    return m_Value;
            }
        }

        /// <summary>
        /// Unbinds the hosted control before disposing, so it never holds a disposed value.
        /// </summary>
        private void DisposePreviousValue()
        {
            lock (m_CurrentOperationLock)
            {
                BindableControl.BoundValue = null;
                DisposeValue(m_Value);
                m_Value = null;
            }
        }

        private static void DisposeValue(T value)
        {
            var disposable = value as IDisposable;
            if (disposable == null)
                return;

            disposable.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancels any running operation. Its late result then finds the control disposed
                // and is disposed without being shown.
                lock (m_CurrentOperationLock)
                    m_CurrentOperation?.CancelOperation();
                DisposePreviousValue();
                BindableControl.Dispose();
                m_SpinnyWidget.Dispose();
                m_Spinner.Dispose();
                m_CoverControl.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Skips work once disposal has begun, so late worker callbacks do not touch released
        /// controls.
        /// </summary>
        private void InvokeIfNotDisposed(MethodInvoker invoker)
        {
            if (IsDisposed || Disposing)
                return;

            if (InvokeRequired)
            {
                Invoke(invoker);
                return;
            }

            invoker();
        }
    }
}
