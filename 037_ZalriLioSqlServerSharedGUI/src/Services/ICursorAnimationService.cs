/*
 * Hands out cursor spin animations, either running or in a paused form.
 */
using ZalriLio.SqlServer.SharedGUI.Services.CursorAnimations;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface ICursorAnimationService
    {
        CursorSpinAnimation SpinAnimation();

        PausedCursorSpinAnimation PausedSpinAnimation();
    }
}
