/*
 * Single method accepting an exception to send as feedback.
 */
using System;

namespace Reflector.Application
{
    interface IFeedbackManager
    {
        void SendException(System.Exception exception);
    }
}
