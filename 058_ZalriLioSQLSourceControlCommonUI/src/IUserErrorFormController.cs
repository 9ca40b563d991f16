/*
 * Two error handlers taking an exception: one for development errors and one general.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI;

public interface IUserErrorFormController
{
    void HandleDevelopmentError(Exception e);
    void HandleError(Exception exception);
}
