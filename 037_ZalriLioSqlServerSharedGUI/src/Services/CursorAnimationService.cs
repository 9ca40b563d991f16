using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Services.CursorAnimations;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Hands out the cursor animations. A spin puts back the cursor that was showing when it
    /// started; a pause shows the normal cursor (no override) until it is disposed.
    /// </summary>
    public class CursorAnimationService : ICursorAnimationService
    {
        public CursorSpinAnimation SpinAnimation()
        {
            return new CursorSpinAnimation(Mouse.OverrideCursor);
        }

        public PausedCursorSpinAnimation PausedSpinAnimation()
        {
            return new PausedCursorSpinAnimation(null);
        }
    }
}
